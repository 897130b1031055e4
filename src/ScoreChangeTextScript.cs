using UnityEngine;

public class ScoreChangeTextScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    void OnEnable()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnAniComplete()
    {
        this.gameObject.SetActive(false);
    }
}
