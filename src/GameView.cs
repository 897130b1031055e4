/*
 * Keeps the in-game HUD in step with game events. Start caches the Text and Button components of
 * the assigned objects, subscribes to the timer, score and score-change events, and makes the
 * give-up button dispatch GIVE_UP. Gains and costs share one floating label, which is recoloured,
 * reset to a start position and tweened upward over one second before hiding. UpdateView reads the
 * score and level directly from MainGameLogic instead of waiting for events.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameView : MonoBehaviour
{
    public static GameView ins;

    
    public GameObject refreshButton;
    public GameObject giveupButton;
    public GameObject levelText;
    public GameObject timeText;
    public GameObject scoreText;
    public GameObject scoreChangeText;

    public UnityEngine.UI.Button refreshButtonComp;
    public UnityEngine.UI.Button giveupButtonComp;
    
    public Text levelTextComp;
    public Text timeTextComp;
    public Text scoreTextComp;
    public Text scoreChangeTextComp;

    /// <summary>
    /// startPos and toPos differ only in y, so the label rises 10 units; the Vector3 is assigned to
    /// a 2D anchoredPosition, which drops z.
    /// </summary>
    private Vector3 startPos = new Vector3(368f,-219f,0);
    private Vector2 toPos = new Vector2(368f,-209f);
    /// <summary>
    /// Holds the running score-change tween so a new change can kill it first; otherwise the older
    /// tween's completion would hide the label that the new change has just shown.
    /// </summary>
    private Tweener scoreChangeTween;

    // Start is called before the first frame update
    void Start()
    {
        ins = this;
        refreshButtonComp = refreshButton.GetComponent<Button>();
        giveupButtonComp =  giveupButton.GetComponent<Button>();
        levelTextComp =  levelText.GetComponent<Text>();
        timeTextComp =  timeText.GetComponent<Text>();
        scoreTextComp =  scoreText.GetComponent<Text>();
        scoreChangeTextComp =  scoreChangeText.GetComponent<Text>();

        GameEventMgr.ins.RegisterEvent(GameEvents.TIMMER_CHANGE, onTimerChange);
        GameEventMgr.ins.RegisterEvent(GameEvents.CURRENT_SCORE_CHANGE, onScoreChange);

        GameEventMgr.ins.RegisterEvent(GameEvents.ADD_SCORE, onAddScore);
        GameEventMgr.ins.RegisterEvent(GameEvents.COST_SCORE, onCostScore);
        giveupButtonComp.onClick.AddListener(OnClickGiveUpBtn);
    }


    public void onAddScore(object param){
        // The event payload must be a boxed int, or this cast throws.
        int score = (int)param;
        scoreChangeTextComp.color = new Color(69/255f,255/255f,43/255f,1);
        scoreChangeTextComp.text = "+"+score;
        RectTransform rtf = scoreChangeText.transform as RectTransform;
        rtf.anchoredPosition = startPos;
        scoreChangeTween?.Kill();
        scoreChangeTween = DOTween.To(()=> rtf.anchoredPosition, x=> rtf.anchoredPosition = x, toPos, 1);
        scoreChangeTween.onComplete=()=>{
            scoreChangeText.SetActive(false);
        };
        scoreChangeText.SetActive(true);
    }
    public void onCostScore(object param){
        int score = (int)param;
        // Same steps as onAddScore, but with an orange-red colour and a minus sign.
        scoreChangeTextComp.color = new Color(255/255f,85/255f,43/255f,1);
        scoreChangeTextComp.text = "-"+score;
        RectTransform rtf = scoreChangeText.transform as RectTransform;
        rtf.anchoredPosition = startPos;
        scoreChangeTween?.Kill();
        scoreChangeTween = DOTween.To(()=> rtf.anchoredPosition, x=> rtf.anchoredPosition = x, toPos, 1);
        scoreChangeTween.onComplete=()=>{
            scoreChangeText.SetActive(false);
        };
        scoreChangeText.SetActive(true);
    }

    void OnEnable()
    {
        // The null check skips music while no audio manager instance is set.
        if(AudioPlayerMgr.ins!=null){
            AudioPlayerMgr.ins.PlayGameBGM();
        }
    }

    public void OnClickGiveUpBtn(){
        GameEventMgr.ins.DispatchEvent(GameEvents.GIVE_UP,null);
    }

    public void UpdateView(){
        SetCurrentScore(MainGameLogic.ins.currentScore);

        // currentLevel counts from zero, so level 0 is shown as 1.
        int levelInfo = MainGameLogic.ins.currentLevel +1;
        SetGameLevel(levelInfo);
    }
    
    public void onScoreChange(object param){
        int currentScore = (int)param;
        SetCurrentScore(currentScore);
    }
    public void onTimerChange(object param){
        int remainTime = (int)param;
        SetRemainTime(remainTime);
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    public void SetGameLevel(int Level){
        this.levelTextComp.text = string.Format("关卡:{0}", Level);
    }
    public void SetRemainTime(int remainTime){
        this.timeTextComp.text = string.Format("倒计时:{0}秒", remainTime);
    }
    public void SetCurrentScore(int score){
        this.scoreTextComp.text = string.Format("得分:{0}",score);
    }
}
