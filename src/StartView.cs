/*
 * Runs the start menu. Each enable plays menu music when an audio manager exists, and the first
 * enable caches components and hooks up the start and rank buttons. Those buttons only dispatch
 * the CLICK_START_GAME and OPEN_RANK_VIEW events for other code to handle. Start fills the
 * best-score label from the "topScore" PlayerPrefs entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartView : MonoBehaviour
{
    public static StartView ins;

    public GameObject startButton;
    public GameObject rankViewButton;
    public GameObject totalScoreText;

    public Button startButtonComp;
    public Button rankViewButtonComp;
    public Text totalScoreTextComp;

    private bool hasInit;

    void OnEnable()
    {
        ins = this;
        if(AudioPlayerMgr.ins!=null){
            AudioPlayerMgr.ins.PlayMenuBGM();
        }

        // hasInit stops repeated enables from adding the click listeners again, which would fire
        // each event several times per click.
        if(!hasInit){
            startButtonComp = startButton.GetComponent<Button>();
            totalScoreTextComp = totalScoreText.GetComponent<Text>();
            rankViewButtonComp = rankViewButton.GetComponent<Button>();
            startButtonComp.onClick.AddListener(OnClickStartBtn);
            rankViewButtonComp.onClick.AddListener(OnClickRankViewBtn);
            hasInit = true;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        UpdateView();
    }

    /// <summary>
    /// Hashes the string's bytes in the platform default encoding and writes each byte as two
    /// lowercase hex digits via "x2", giving 32 characters; for example, a byte of 10 becomes "0a".
    /// </summary>
    string GetMd5(string str)
        {
            //创建MD5对象
            System.Security.Cryptography.MD5 md5Hash = System.Security.Cryptography.MD5.Create();

            //参数对象是将要计算其哈希值的输入。ComputeHash 返回的值是一个包含计算的哈希值的字节数组
            byte[] data = md5Hash.ComputeHash(System.Text.Encoding.Default.GetBytes(str));

            //创建String对象
            System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();

            //循环遍例哈希值的每一个字节 用x2转化为字符串
            for (int i = 0; i < data.Length; i++)
            {
                sBuilder.Append(data[i].ToString("x2"));
            }

            return sBuilder.ToString();
        }

    void OnClickStartBtn(){
        GameEventMgr.ins.DispatchEvent(GameEvents.CLICK_START_GAME,null);
   }
    void OnClickRankViewBtn(){
        GameEventMgr.ins.DispatchEvent(GameEvents.OPEN_RANK_VIEW,null);
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    public void UpdateView(){
        // Without a saved topScore, the label shows 0.
        if (PlayerPrefs.HasKey("topScore")){
            SetMaxScore(PlayerPrefs.GetInt("topScore"));
        }else{
            SetMaxScore(0);
        }
    }

    public void SetMaxScore(int score){
        this.totalScoreTextComp.text = "我的最高分:"+score;
    }
}
