/*
 * Lets the player submit a score to the rank server. UpdateViewShow must run first, to store the
 * score and show the congratulation text. The upload button then reads the typed name, saves it to
 * PlayerPrefs and sends the name, score and an MD5 signature in a GET URL. The view closes itself
 * when the request callback fires, and each enable refills the input field with the last saved
 * name.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UpRankScoreScript : MonoBehaviour
{
    public GameObject inputFieldNameGO;

    Text inputNameText;
    Text nameTipsText;
    private Text scoreRankTextComp;

    private bool _hasInit;
    int upcurScore;

    void OnEnable()
    {
        if(!_hasInit){
            GameObject closeRankViewButton = GameObject.Find("CloseUpRankScoreViewButton");
            closeRankViewButton.GetComponent<Button>().onClick.AddListener(OnClickCloseBtn);

            GameObject upRankScoreButton = GameObject.Find("UpRankScoreButton");
            upRankScoreButton.GetComponent<Button>().onClick.AddListener(OnClickUpScoreBtn);

            GameObject nameTipsGo = GameObject.Find("nameTipsText");
            nameTipsText = nameTipsGo.GetComponent<Text>();

            inputNameText = this.inputFieldNameGO.GetComponent<Text>();
            
            GameObject scoreRankText = GameObject.Find("CurScoreRankText");
            scoreRankTextComp = scoreRankText.GetComponent<Text>();

            _hasInit = true;
        }
        // GetString returns an empty string when no name is saved, so the field starts blank on
        // first use.
        string cache_my_name = PlayerPrefs.GetString("myName");

        GameObject.Find("InputField").GetComponent<InputField>().text = cache_my_name;
    }
    void Start()
    {
   
    }
    string GetCurNameString(){
        return inputNameText.text;
    }

    void OnClickUpScoreBtn(){
        string name = GetCurNameString();
        // A name shorter than two characters shows a red tip, and nothing is saved or sent.
        if(name.Length<2){
            nameTipsText.text = "<color=#ff0000ff>名称至少需要两个字符</color>";
            return;
        }
        PlayerPrefs.SetString("myName",name);

        // The signature hashes the name, score and a fixed suffix joined in that order; for
        // example, name "ab" and score 120 hash "ab120" plus the suffix. The hash uses the raw
        // name, while the URL carries the escaped one.
        string sign = GetMd5(name+upcurScore+"YOUR_RANK_SIGN_SALT");
        string url = RankViewScript.RankServer + "/xline/upRank/"+Uri.EscapeDataString(name)+"/"+upcurScore+"/"+sign;
        VP.HttpApi.ins.GetRequest2(url,onUpRankRequest);

    }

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

    void onUpRankRequest(string data){
        this.OnClickCloseBtn();
    }

    void OnClickCloseBtn(){
        this.gameObject.SetActive(false);
    }
    public void UpdateViewShow(int score,int rank){
        upcurScore = score;
        // The rank argument counts from zero, so it is shown plus one.
        string rankShow = "恭喜你!!!\n获得了 <color=#e7b764ff> "+score+" </color>分排在第 <color=#e7b764ff> "+(rank+1)+" </color>名";
        scoreRankTextComp.text = rankShow;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
