/*
 * Holds the string names used as keys in GameEventMgr; each value equals its field name, and a
 * sender and its listeners must pass the same field for a dispatch to reach them.
 */
using UnityEngine;

public class GameEvents 
{
    public static string REFRESH = "REFRESH";
    public static string CLICK_DOWN_GRID = "CLICK_DOWN_GRID";
    public static string CLICK_UP_GRID = "CLICK_UP_GRID";
    public static string MOVE_CHANGE_GRID = "MOVE_CHANGE_GRID";
    public static string TIMMER_CHANGE = "TIMMER_CHANGE";
    public static string CLICK_START_GAME = "CLICK_START_GAME";
    public static string CURRENT_SCORE_CHANGE = "CURRENT_SCORE_CHANGE";
    /// <summary>
    /// BallScript listens for this event and explodes each ball when it fires.
    /// </summary>
    public static string LINK_MAP_SUCCESS = "LINK_MAP_SUCCESS";
    public static string TIMMER_OVER = "TIMMER_OVER";
    public static string GIVE_UP = "GIVE_UP";
    public static string COST_SCORE = "COST_SCORE";
    public static string ADD_SCORE = "ADD_SCORE";
    public static string OPEN_RANK_VIEW = "OPEN_RANK_VIEW";
}
