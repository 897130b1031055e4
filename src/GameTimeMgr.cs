/// <summary>
/// Singleton created on first access that holds a countdown in whole seconds; it only advances when
/// something calls OnTick, one second per call. StartCountDown arms it and reports the start value,
/// and each tick dispatches TIMMER_CHANGE. Reaching zero stops the timer and dispatches
/// TIMMER_OVER, while pausing keeps remainTime as it is.
/// </summary>
public class GameTimeMgr 
{
    private static GameTimeMgr _ins;
    public static GameTimeMgr ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = new GameTimeMgr();
            }
            return _ins;
        }
    }

    public void StartCountDown(int second)
    {
        timerRuning = true;
        remainTime = second;
        MainGameLogic.ins.ResetTimer();
        GameEventMgr.ins.DispatchEvent(GameEvents.TIMMER_CHANGE,remainTime);
    }

    public void AddCountDown(int second)
    {
        remainTime += second;
    }

    public void PauseCountDown()
    {
        timerRuning = false;
    }

    public void ResumeCountDown()
    {
        // Resuming with no time left is refused, so a finished countdown has to be restarted
        // through StartCountDown.
        if (remainTime > 0)
        {
            timerRuning = true;
        }
    }
    public void StopCountDown()
    {
        timerRuning = false;
    }
    public void OnTick()
    {
        if (timerRuning && remainTime > 0)
        {
            remainTime -= 1;
            GameEventMgr.ins.DispatchEvent(GameEvents.TIMMER_CHANGE, remainTime);
            if (remainTime < 1)
            {
                StopCountDown();
                GameEventMgr.ins.DispatchEvent(GameEvents.TIMMER_OVER, 0);
            }
        }
    }

    public bool timerRuning = false;
    public int remainTime = 0;
}
