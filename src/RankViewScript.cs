/*
 * Shows the leaderboard whenever its GameObject is enabled. The first enable finds the close
 * button and rank text by scene name, and every enable requests the rank list over HTTP. The JSON
 * reply is read as an array of objects with the name under "n" and the score under "s". The first
 * 20 entries become coloured lines, and an empty array shows a placeholder message instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;

public class RankViewScript : MonoBehaviour
{
    // The rank server's address: XLINE_RANK_SERVER, else the address that the game was written with.
    public static string RankServer = Environment.GetEnvironmentVariable("XLINE_RANK_SERVER") ?? "http://203.0.113.10:3334";
    /// <summary>
    /// Built on each access, so a change to RankServer takes effect on the next request.
    /// </summary>
    public static string GetRankUrl => RankServer + "/xline/getRank";

    private Text scoreRankTextComp;
    private bool _hasInit;

    // Start is called before the first frame update
    void Start()
    {
        
    }
    void OnEnable()
    {
        if(!_hasInit){
            _hasInit = true;
            GameObject closeRankViewButton = GameObject.Find("CloseRankViewButton");
            GameObject scoreRankText = GameObject.Find("ScoreRankText");
            scoreRankTextComp = scoreRankText.GetComponent<Text>();
            closeRankViewButton.GetComponent<Button>().onClick.AddListener(OnClickCloseBtn);
        }
        VP.HttpApi.ins.GetRequest2(GetRankUrl,onGetRankRequest);
    }
    void onGetRankRequest(string data){
        JsonData jsd = JsonMapper.ToObject(data);
        System.Text.StringBuilder str = new System.Text.StringBuilder();
        if(jsd.Count<1){
            scoreRankTextComp.text = "暂无排名信息";
            return;
        }
        for(int i=0;i<jsd.Count;i++){
            if(i < 20){
                string name = (string)jsd[i]["n"];
                int score = (int)jsd[i]["s"];
                str.Append(GetRankShowString(i,name,score) + "\n");
            }
        }

        scoreRankTextComp.text = str.ToString();
    }
    string GetRankShowString(int rank,string name,int score){
        // The rank argument counts from zero: the top three get their own colours, and index 5
        // displays as №6.
        if(rank == 0){
            return "<color=#ffff00ff>№1\t"+name+"\t"+score+"</color>";
        }else if(rank==1){
            return "<color=#d7f1f0ff>№2\t"+name+"\t"+score+"</color>";
        }else if(rank == 2){
            return "<color=#e7b764ff>№3\t"+name+"\t"+score+"</color>";
        }else{
            return "<color=#9A9A9Aff>№"+(rank+1)+"\t"+name+"\t"+score+"</color>";
        }
    }

    void OnClickCloseBtn(){
        this.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
