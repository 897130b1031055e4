/*
 * Drives the game session: it switches between the start and game views, resets score and level on
 * start, and answers global events for scoring, board completion, giving up and time running out.
 * A finished board adds score and time after one second and loads the next level's grid. A penalty
 * event lowers the score, never below zero. When a session ends with a new best score, that score
 * is saved in PlayerPrefs and the online ranking is fetched to see whether it would place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainGameLogic : MonoBehaviour
{
    public int currentScore = 0;
    public int currentLevel = 0;
    GameObject gameView;
    GameObject startView;
    GameObject rankView;
    GameObject upRankScoreView;
    int _upTopScore;

    public LineXLevelData levelData;
    public static MainGameLogic ins;
    // Use this for initialization
    void Start()
    {
        ins = this;
        Init();
        StartTitleView();
    }

    public int GetTopScore()
    {
        // The best score persists between runs under the key topScore; 0 is returned when it was
        // never saved.
        if (PlayerPrefs.HasKey("topScore"))
        {
            return PlayerPrefs.GetInt("topScore");
        }
        else
        {
            return 0;
        }
    }

    public void SetTopScore(int score)
    {
        int oScore = GetTopScore();
        // onGIVE_UP and onTIMMER_OVER call this only when the score beats the stored best, so the
        // rank check runs and the value is written as the new best.
        if (score > 0 && score > oScore)
        {
            //检查是否是第一，弹出分享
            CheckUpTopScore(score);
        }
        PlayerPrefs.SetInt("topScore", score);
    }

    public void CheckUpTopScore(int score)
    {
        _upTopScore = score;
        VP.HttpApi.ins.GetRequest2
        (
            RankViewScript.GetRankUrl,
            onGetRankRequest
        );
    }

    /// <summary>
    /// The response is a JSON array whose entries carry a score s. The rank is the index of the
    /// first entry the new score beats, and with fewer than 20 entries a score that beats none
    /// still places last. Example: entries 50, 40, 30 with score 35 give rank 2, and score 10 gives
    /// rank 3. With 20 or more entries and none beaten, no view opens.
    /// </summary>
    void onGetRankRequest(string data)
    {
        //得到所有排行
        int topRank = -1;

        LitJson.JsonData jd = LitJson.JsonMapper.ToObject(data);
        int count = jd.Count;
        if (count < 20)
        {
            for (int i = 0; i < count; i++)
            {
                int topS = (int)jd[i]["s"];
                if (_upTopScore > topS)
                {
                    topRank = i;
                    break;
                }
            }
            if (topRank == -1)
                topRank = count;
        }
        else
        {
            for (int i = 0; i < count; i++)
            {
                int topS = (int)jd[i]["s"];
                if (_upTopScore > topS)
                {
                    topRank = i;
                    break;
                }
            }
        }
        if (topRank != -1)
        {
            OpenUpScoreView(topRank);
        }
    }

    void OpenUpScoreView(int curRank)
    {
        upRankScoreView.SetActive(true);
        upRankScoreView.GetComponent<UpRankScoreScript>().UpdateViewShow(_upTopScore, curRank);
    }


    /// <summary>
    /// GameObject.Find only returns active objects, so all four views are looked up before two of
    /// them are hidden.
    /// </summary>
    void Init()
    {
        gameView = GameObject.Find("GameView");
        startView = GameObject.Find("StartView");
        rankView = GameObject.Find("RankView");
        upRankScoreView = GameObject.Find("UpRankScoreView");
        rankView.SetActive(false);
        upRankScoreView.SetActive(false);
        GameEventMgr.ins.RegisterEvent(GameEvents.CLICK_START_GAME, onCLICK_START_GAME);
        GameEventMgr.ins.RegisterEvent(GameEvents.LINK_MAP_SUCCESS, onLINK_MAP_SUCCESS);
        GameEventMgr.ins.RegisterEvent(GameEvents.TIMMER_OVER, onTIMMER_OVER);
        GameEventMgr.ins.RegisterEvent(GameEvents.GIVE_UP, onGIVE_UP);
        GameEventMgr.ins.RegisterEvent(GameEvents.COST_SCORE, onCOST_SCORE);
        GameEventMgr.ins.RegisterEvent(GameEvents.OPEN_RANK_VIEW, onOPEN_RANK_VIEW);
    }
    public void onOPEN_RANK_VIEW(object param)
    {
        rankView.SetActive(true);
    }
    public void onGIVE_UP(object param)
    {
        // Stops the countdown, returns to the start view and saves a new best score;
        // LinkViewManager also listens to GIVE_UP and clears the board.
        GameTimeMgr.ins.StopCountDown();
        gameView.SetActive(false);
        startView.SetActive(true);

        //看下是否超过topSCore
        int topScore = GetTopScore();
        if (currentScore > topScore)
        {
            SetTopScore(currentScore);
        }
        StartView.ins.UpdateView();
    }
    /// <summary>
    /// 扣分值
    /// </summary>
    /// <param name="param"></param>
    public void onCOST_SCORE(object param)
    {
        int v = (int)param;
        currentScore -= v;
        if (currentScore < 0)
        {
            currentScore = 0;
        }
        GameView.ins.UpdateView();
    }

    public void onTIMMER_OVER(object param)
    {
        gameView.SetActive(false);
        startView.SetActive(true);

        //看下是否超过topSCore
        int topScore = GetTopScore();
        if (currentScore > topScore)
        {
            SetTopScore(currentScore);
        }
        StartView.ins.UpdateView();
    }

    public void onLINK_MAP_SUCCESS(object param)
    {
        // Runs after a one-second wait; if the clock stopped in the meantime, no score is added
        // and the level does not advance.
        StartCoroutine(DelayInvoke(() =>
                {
                    if (GameTimeMgr.ins.timerRuning == false)
                        return;
                    this.currentScore += this.levelData.addScore;
                    GameEventMgr.ins.DispatchEvent(GameEvents.ADD_SCORE, this.levelData.addScore);
                    GameTimeMgr.ins.AddCountDown(this.levelData.addTime);
                    EnterNextLevel();
                    DrawLineX.ins.InitWinSizeAndLineCount(this.levelData.gridSize, this.levelData.gridLineCount);
                    GameView.ins.UpdateView();
                }, 1));
    }
    public static IEnumerator DelayInvoke(System.Action action, float delaySecond)
    {
        yield return new WaitForSeconds(delaySecond);
        action.Invoke();
    }

    public void onCLICK_START_GAME(object param)
    {
        gameView.SetActive(true);
        startView.SetActive(false);
        // A new session always restarts at level 0 with zero score and the full configured time.
        this.currentLevel = 0;
        this.currentScore = 0;
        GameEventMgr.ins.DispatchEvent(GameEvents.CURRENT_SCORE_CHANGE, this.currentScore);
        GameTimeMgr.ins.StartCountDown(LineXLevelConfig.ins.totalTime);
        this.levelData = LineXLevelConfig.ins.getLevelDataByLevel(0);
        DrawLineX.ins.InitWinSizeAndLineCount(this.levelData.gridSize, this.levelData.gridLineCount);
        GameView.ins.UpdateView();
    }

    void EnterNextLevel()
    {
        this.currentLevel++;
        //获得下一个关卡的信息
        this.levelData = LineXLevelConfig.ins.getLevelDataByLevel(this.currentLevel);
    }

    public void ResetTimer()
    {
        // Stopping all coroutines also cancels a level advance still pending from
        // onLINK_MAP_SUCCESS.
        StopAllCoroutines();
        StartCoroutine(Time());
    }
    /// <summary>
    /// Calls GameTimeMgr.OnTick once a second until ResetTimer stops it and starts a fresh loop.
    /// </summary>
    IEnumerator Time()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            GameTimeMgr.ins.OnTick();
        }
    }

    void StartTitleView()
    {
        gameView.SetActive(false);
        startView.SetActive(true);
        if (AudioPlayerMgr.ins != null)
        {
            AudioPlayerMgr.ins.PlayMenuBGM();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

}
