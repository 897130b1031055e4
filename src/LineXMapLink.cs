/*
 * Turns pointer press, drag and release events on the grid into doubly linked paths of LineXGrid
 * cells, one path per line, and detects when the whole board is linked. Init binds the map and
 * registers three global handlers. A press stores a start cell in currentGrid; each drag step then
 * extends the path to a neighbour, steps back one cell, or splices onto another piece of the same
 * line, and a release ends the drag. After each new link CheckComplete scans all cells; on success
 * fadeout blocks input while Loop counts alphaVal down and then dispatches LINK_MAP_SUCCESS.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 地图连接管理
/// </summary>
public class LineXMapLink
{
    /// <summary>
    /// Per-instance guard so that calling Init again on the same object does not register the three
    /// handlers a second time, which would run each event twice.
    /// </summary>
    bool hasListener = false;
    //地图管理对象
    LineXMap xmap;
    //当前格子
    public LineXGrid currentGrid;
    //记录是哪个点击的格子
    LineXGrid downgrid;
    //true是淡出消失
    public bool fadeout = false;
    /// <summary>
    /// Fade countdown value: CheckComplete sets it to 2 and Loop lowers it until it drops below
    /// zero.
    /// </summary>
    public float alphaVal = 1;
    public void Init(LineXMap xmap)
    {
        this.xmap = xmap;
        xmap.mapLink = this;
        if (hasListener == false)
        {
            hasListener = true;
            //绑定全局按下事件
            GameEventMgr.ins.RegisterEvent(GameEvents.CLICK_DOWN_GRID, onCLICK_DOWN_GRID);
            //全局鼠标放开
            GameEventMgr.ins.RegisterEvent(GameEvents.CLICK_UP_GRID, onCLICK_UP_GRID);
            //全局鼠标移动时，格子的改变
            GameEventMgr.ins.RegisterEvent(GameEvents.MOVE_CHANGE_GRID, onMOVE_CHANGE_GRID);
        }
    }
    #region 监听函数
    /// <summary>
    /// 移动时格子的变换
    /// </summary>
    /// <param name="param"></param>
    public void onMOVE_CHANGE_GRID(object param)
    {
        // These two guards stop drags while the clock is stopped or while a finished board is
        // fading out.
        if (GameTimeMgr.ins.timerRuning == false)
            return;
        if (fadeout == true)
            return;
        if (currentGrid != null)
        {
            //连线
            Vector3 v3 = (Vector3)param;
            // The parameter is the pointer world position; a null result means no cell is near it,
            // so the move is ignored.
            LineXGrid ngrid = xmap.FindNearLineXGrid(v3);
            if (ngrid != null)
            {
                //避开同一个点
                if (ngrid == currentGrid) { return; }
                //处理返回的情况 
                if (ngrid == currentGrid.pLinkPre)
                {
                    // Backtracking: ngrid is the previous cell on the path, so the link is cut in
                    // both directions, the head moves back and one point is charged. Example:
                    // dragging A->B->C back over B leaves A->B with B as the head.
                    if (ngrid.pLinkNext == currentGrid) { ngrid.pLinkNext = null; }
                    if (ngrid.pLinkPre == currentGrid) { ngrid.pLinkPre = null; }
                    if (currentGrid.pLinkNext == ngrid) { currentGrid.pLinkNext = null; }
                    if (currentGrid.pLinkPre == ngrid) { currentGrid.pLinkPre = null; }
                    currentGrid = ngrid;
                    GameEventMgr.ins.DispatchEvent(GameEvents.COST_SCORE, 1);
                    return;
                }
                //非起始点才可以
                else if (ngrid == currentGrid.gridUp || ngrid == currentGrid.gridDown ||
                    ngrid == currentGrid.gridLeft || ngrid == currentGrid.gridRight)
                {
                    // The two cells are already linked in either direction, so there is nothing to
                    // add.
                    if (ngrid.pLinkPre == currentGrid || ngrid.pLinkNext == currentGrid ||
                        currentGrid.pLinkPre == ngrid || currentGrid.pLinkNext == ngrid)
                    {
                        return;
                    }
                    //分岔两头的情况
                    if (ngrid.pLinkNext != null && ngrid.pLinkPre != null)
                        return;
                    //中间节点可设置
                    if (ngrid.pLinkNext != null || ngrid.pLinkPre != null)
                    {
                        //非同一个ID线尝试设置
                        if (ngrid.pLinkLineIndex != currentGrid.pLinkLineIndex)
                            return;
                        //对于头和尾
                        if (ngrid.GetIsStartOrEndPoint())
                        {
                            // Inside this branch one link is always set, so any start or end point
                            // of the line ends the move here.
                            if (ngrid.pLinkNext != null || ngrid.pLinkPre != null)
                                return;
                        }
                        //这种情况其实有两种设置方法
                        //currentGrid往右，或者
                        //ngrid将之前的节点全部反转
                        bool ngridNextNull = ngrid.pLinkNext == null;
                        // Splicing onto an open end of the same line. When both cells agree on
                        // having a next link, ngrid's old chain is reversed so it hangs after
                        // ngrid; otherwise nothing is joined. Example: with X->C and the tail N of
                        // A->B->N, the result is X->C->N->B->A.
                        bool curGridNextNull = currentGrid.pLinkNext == null;
                        //相同
                        if (ngridNextNull == curGridNextNull)
                        {
                            //这种情况下，将ngrid设置为头
                            currentGrid.pLinkNext = ngrid;
                            // ngrid's previous chain is detached before ngrid is pointed back at
                            // currentGrid; p walks that chain towards its old head.
                            LineXGrid p = ngrid.pLinkPre;
                            ngrid.pLinkPre = currentGrid;
                            ArrayList preGrids = null;
                            while (p != null)
                            {
                                if (preGrids == null)
                                {
                                    preGrids = new ArrayList();
                                }
                                preGrids.Add(p);
                                p = p.pLinkPre;
                            }
                            if (preGrids.Count > 0)
                            {
                                //所有点反向
                                for (int i = 0, count = preGrids.Count - 1; i < count; i++)
                                {
                                    // Each collected cell links forward to the cell collected
                                    // after it, which was its old predecessor, so the old chain is
                                    // turned around.
                                    LineXGrid g = (LineXGrid)preGrids[i];
                                    LineXGrid gNext = (LineXGrid)preGrids[i + 1];
                                    g.pLinkNext = gNext;
                                    gNext.pLinkPre = g;
                                }
                                LineXGrid g0 = (LineXGrid)preGrids[0];
                                ngrid.pLinkNext = g0;
                                g0.pLinkPre = ngrid;
                                // The old head becomes the new tail, so its next link is cleared.
                                LineXGrid gLast = (LineXGrid)preGrids[preGrids.Count - 1];
                                gLast.pLinkNext = null;
                            }
                            AudioPlayerMgr.ins.PlayLinkSound();
                            CheckComplete();
                        }
                        // A splice always ends the drag, whether it joined or not.
                        currentGrid = null;
                        return;
                    }

                    //当前点只能往右
                    if (currentGrid.GetIsStartOrEndPoint() == true)
                    {
                        // A start or end cell that already has a link cannot be extended from
                        // again.
                        if (currentGrid.pLinkPre != null ||
                         currentGrid.pLinkNext != null)
                            return;
                    }
                    if (ngrid.GetIsStartOrEndPoint() == true)
                    {
                        // A neighbouring endpoint is accepted only if it belongs to the line being
                        // drawn and is still free.
                        if (ngrid.lineIndex != currentGrid.pLinkLineIndex)
                            return;
                        if (ngrid.pLinkNext != null || ngrid.pLinkPre != null)
                            return;
                    }
                    // Plain extension: both cells are linked, ngrid takes the line index used for
                    // colouring, and ngrid becomes the new head.
                    currentGrid.pLinkNext = ngrid;
                    ngrid.pLinkLineIndex = currentGrid.pLinkLineIndex;
                    ngrid.pLinkPre = currentGrid;
                    currentGrid = ngrid;
                    AudioPlayerMgr.ins.PlayLinkSound();
                    CheckComplete();
                    // Reaching an endpoint finishes this line, so the drag stops.
                    if (ngrid.GetIsStartOrEndPoint())
                    {
                        currentGrid = null;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 检查是否完成这关卡
    /// </summary>
    public void CheckComplete()
    {
        // The board is complete only when every inner cell has both links and every cell,
        // endpoints included, has at least one; the first cell that fails makes the method return
        // early.
        ArrayList grids = xmap.grids;
        for (int i = 0, count = grids.Count; i < count; i++)
        {
            LineXGrid tempGrid = (LineXGrid)grids[i];
            if (tempGrid.GetIsStartOrEndPoint() == false)
            {
                if (tempGrid.pLinkPre == null || tempGrid.pLinkNext == null)
                    return;
            }
            if (tempGrid.pLinkPre == null && tempGrid.pLinkNext == null)
                return;
        }
        // On success the drag is dropped, and fadeout blocks further input until Loop finishes.
        currentGrid = null;
        //播放成功的声音
        AudioPlayerMgr.ins.PlayLinkAllSound();
        alphaVal = 2;
        fadeout = true;
    }

    /// <summary>
    /// Called repeatedly from outside. While fading, each call lowers alphaVal by 0.015, so
    /// starting from 2 it takes 134 calls to drop below zero. The sound, effect and
    /// LINK_MAP_SUCCESS then fire once, because fadeout is reset.
    /// </summary>
    public void Loop()
    {
        if (fadeout == true)
        {
            //透明度操作
            alphaVal -= 0.015f;
            if (alphaVal < 0)
            {
                fadeout = false;
                AudioPlayerMgr.ins.PlayLinkAllBombSound();
                //播放爆炸特效实例
                GameEffectMgr.ins.PlayEffect01();
                //分发通知
                GameEventMgr.ins.DispatchEvent(GameEvents.LINK_MAP_SUCCESS, null);
            }
        }
    }

    public void onCLICK_UP_GRID(object param)
    {
        if (GameTimeMgr.ins.timerRuning == false)
            return;
        if (fadeout == true)
            return;
        Vector3 v3 = (Vector3)param;
        LineXGrid tempGrid = xmap.FindNearLineXGrid(v3);
        //回退的情况
        if (tempGrid != null && currentGrid != null &&
            tempGrid == currentGrid &&
            downgrid == tempGrid &&
            tempGrid.GetIsStartOrEndPoint())
        {
            // Clears a line: a press and release on its own endpoint, with the drag still there,
            // unlinks every cell reachable from it. The first loop walks forward cutting links;
            // for a tail endpoint the second loop walks back instead. cost counts the cut links,
            // so a line of four cells costs 3 points.
            LineXGrid tc = tempGrid;
            int cost = 0;
            while (tc.pLinkNext != null)
            {
                LineXGrid next = tc.pLinkNext;
                if (next.pLinkPre != null)
                    next.pLinkPre = null;
                tc.pLinkNext = null;
                tc = next;
                cost++;
            }
            while (tc.pLinkPre != null)
            {
                LineXGrid pre = tc.pLinkPre;
                if (pre.pLinkNext != null)
                    pre.pLinkNext = null;
                tc.pLinkPre = null;
                tc = pre;
                cost++;
            }
            if (cost > 0)
            {
                GameEventMgr.ins.DispatchEvent(GameEvents.COST_SCORE, cost);
            }
            AudioPlayerMgr.ins.PlayClickSound();
        }
        //如果没要连线，则直接清除
        if (currentGrid != null)
        {
            // Any release ends the drag.
            currentGrid = null;
        }
    }
    public void onCLICK_DOWN_GRID(object param)
    {
        if (GameTimeMgr.ins.timerRuning == false)
            return;
        if (fadeout == true)
            return;
        Vector3 v3 = (Vector3)param;
        LineXGrid tempGrid = xmap.FindNearLineXGrid(v3);
        // Recorded even when null, so a release only clears a line when it lands on the cell that
        // was pressed.
        downgrid = tempGrid;
        if (tempGrid != null && currentGrid == null)
        {
            if (tempGrid.GetIsStartOrEndPoint())
            {
                // Starting from an endpoint: the drawn path takes that endpoint's line index.
                currentGrid = tempGrid;
                tempGrid.pLinkLineIndex = tempGrid.lineIndex;
                return;
            }
            // Otherwise a drag can only resume from the open head of a path, meaning a cell with a
            // previous link but no next one.
            if (tempGrid.pLinkPre != null &&
                tempGrid.pLinkNext == null)
            {
                currentGrid = tempGrid;
            }
        }
    }
    #endregion
}
