using UnityEngine;
using UnityEngine.UI;

public class ClickBtnSound : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Button btn = this.GetComponent<Button>();
        btn.onClick.AddListener(OnClickBtn);
    }

    void OnClickBtn()
    {
        AudioPlayerMgr.ins.PlayClickSound();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
