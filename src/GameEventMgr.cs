/*
 * A singleton created on first access that maps event names to lists of Action<object> handlers.
 * Components register in their setup and unregister on teardown. DispatchEvent calls each handler
 * of a name in registration order with the same parameter, and an unknown name does nothing.
 */
using System.Collections;
using System.Collections.Generic;

public class GameEventMgr
{
    private static GameEventMgr _ins;


    #region 访问器
    public static GameEventMgr ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = new GameEventMgr();
            }
            return _ins;
        }
    }
    #endregion


    public Dictionary<string, ArrayList> eventDic = new Dictionary<string, ArrayList>();


    public void DispatchEvent(string eventName, object callParam = null)
    {
        ArrayList list;
        if (eventDic.TryGetValue(eventName, out list))
        {
            for (int i = 0; i < list.Count; i++)
            {
                ((System.Action<object>)list[i]).Invoke(callParam);
            }
        }
    }
    public void RegisterEvent(string eventName, System.Action<object> action)
    {
        ArrayList list;
        if (!eventDic.TryGetValue(eventName, out list))
        {
            list = new ArrayList();
            eventDic[eventName] = list;
        }
        // Contains uses delegate equality, so registering the same method of the same object twice
        // keeps one entry, and that handler is called once per dispatch.
        if (!list.Contains(action))
        {
            list.Add(action);
        }
    }
    public void UnRegisterEvent(string eventName, System.Action<object> action)
    {
        ArrayList list;
        if (eventDic.TryGetValue(eventName, out list))
        {
            for (int i = 0; i < list.Count; i++)
            {
                System.Action<object> value = (System.Action<object>)list[i];
                if (value == action)
                {
                    list.Remove(value);
                    // Only the first matching entry is removed, which is enough because
                    // RegisterEvent never stores duplicates.
                    return;
                }
            }
        }
    }
}
