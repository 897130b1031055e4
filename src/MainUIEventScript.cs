using UnityEngine;
using UnityEngine.UI;

public class MainUIEventScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        UnityEngine.GameObject.Find("RefreshButton").GetComponent<Button>().onClick.AddListener(OnClickRefreshBtn);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnClickRefreshBtn()
    {
        GameEventMgr.ins.DispatchEvent(GameEvents.REFRESH, null);
        AudioPlayerMgr.ins.PlayClick2Sound();
    }
}
