/*
 * One cell of the square board, linked to its four neighbours and carrying two separate chains.
 * The generator sets preGrid/nextGrid while laying out a line, and the link logic sets
 * pLinkPre/pLinkNext. The neighbour checks look only at pickFlag on neighbours that exist, so a
 * cell on the edge treats its missing sides as blocked.
 */
using System.Collections;
using UnityEngine;

public class LineXGrid
{
    /*
     *      ↑   0_1
     *      6_5 6_6 6_7
     *      ↓   2_1
     *      
     */
    public LineXGrid gridUp;
    public LineXGrid gridDown;
    public LineXGrid gridLeft;
    public LineXGrid gridRight;

    /// <summary>
    /// Board coordinates; yIndex grows downward, matching gridDown being yIndex + 1 in LineXMap.
    /// </summary>
    public int xIndex;
    public int yIndex;
    public bool pickFlag; // 是否被选择
    public int lineIndex;
    public LineXGrid pLinkNext;
    public LineXGrid pLinkPre;
    public int pLinkLineIndex;

    public LineXGrid nextGrid;
    public LineXGrid preGrid;
    /// <summary>
    /// Centre of the cell after LineXMap centres the board on the origin; LineXMap's drawing and
    /// lookup code also rewrite its z.
    /// </summary>
    public Vector3 worldPoint; //坐标


    /// <summary>
    /// A cell with no previous or no next cell in its generated line is one of the line's two ends,
    /// and a lone cell counts too.
    /// </summary>
    public bool GetIsStartOrEndPoint()
    {
        if (nextGrid == null)
        {
            return true;
        }
        if (preGrid == null)
        {
            return true;
        }
        return false;
    }
    //获取随机延伸的格子
    public LineXGrid GetRandomExtendGrid()
    {
        ArrayList list = new ArrayList();
        if (gridUp != null && gridUp.pickFlag == false)
        {
            list.Add(gridUp);
        }
        if (gridDown != null && gridDown.pickFlag == false)
        {
            list.Add(gridDown);
        }
        if (gridLeft != null && gridLeft.pickFlag == false)
        {
            list.Add(gridLeft);
        }
        if (gridRight != null && gridRight.pickFlag == false)
        {
            list.Add(gridRight);
        }
        if (list.Count > 0)
        {
            // Random.Range with ints excludes the upper bound, so each free neighbour is picked
            // with equal chance.
            int rIndex = Random.Range(0, list.Count);
            return (LineXGrid)list[rIndex];
        }
        return null;
    }
    //检测是否是死路
    public bool CheckIsDeath()
    {
        if (gridUp != null && gridUp.pickFlag == false)
        {
            return false;
        }
        if (gridDown != null && gridDown.pickFlag == false)
        {
            return false;
        }
        if (gridLeft != null && gridLeft.pickFlag == false)
        {
            return false;
        }
        if (gridRight != null && gridRight.pickFlag == false)
        {
            return false;
        }
        return true;
    }
    //检测是否是单一节点
    public bool CheckIsSingle()
    {
        // Returns early once a second free neighbour is found and is true only for exactly one,
        // e.g. a corner cell whose other neighbour is already picked.
        int freeCount = 0;
        if (gridUp != null && gridUp.pickFlag == false)
        {
            freeCount++;
        }
        if (gridDown != null && gridDown.pickFlag == false)
        {
            freeCount++;
            if (freeCount > 1)
            {
                return false;
            }
        }
        if (gridLeft != null && gridLeft.pickFlag == false)
        {
            freeCount++;
            if (freeCount > 1)
            {
                return false;
            }
        }
        if (gridRight != null && gridRight.pickFlag == false)
        {
            freeCount++;
            if (freeCount > 1)
            {
                return false;
            }
        }

        if (freeCount == 1)
        {
            return true;
        }
        return false;
    }

    //获取当前点的类型 1:头部，2:尾部
    public int GetPointType()
    {
        // nextGrid is checked before preGrid, so a cell with neither neighbour in its line reports
        // 2. A 2 marks where generation stopped (LineXLineData's headGrid), and a 1 marks the cell
        // it started from.
        if (nextGrid == null)
        {
            return 2;
        }
        if (preGrid == null)
        {
            return 1;
        }
        return 0;
    }
    //获取当前的连接状态 0:无连接,类型为1or2的点必定是无连接状态 1:有连接
    public int GetLinkState()
    {
        if (pLinkNext != null || pLinkPre != null)
        {
            return 1;
        }
        return 0;
    }

    //检测是否有连接点经过当前节点
    public bool CheckIsLinkThrough()
    {
        // Walks the link chain forward and then backward from this cell and reports whether either
        // direction reaches a generated line's end cell.
        for (LineXGrid tmp = pLinkNext; tmp != null; tmp = tmp.pLinkNext)
        {
            int t = tmp.GetPointType();
            if (t == 1 || t == 2)
            {
                return true;
            }
        }
        for (LineXGrid tmp = pLinkPre; tmp != null; tmp = tmp.pLinkPre)
        {
            int t = tmp.GetPointType();
            if (t == 1 || t == 2)
            {
                return true;
            }
        }
        return false;
    }

    public bool GetIsLinkToRight()
    {
        if (gridRight != null)
        {
            // The link chain has a direction, so both directions are tested; a link to the right
            // neighbour counts whichever way it points.
            if ((pLinkNext == gridRight || gridRight.pLinkNext == this))
            {
                return true;
            }
        }
        return false;
    }
    public bool GetIsLinkToDown()
    {
        if (gridDown != null)
        {
            if ((pLinkNext == gridDown || gridDown.pLinkNext == this))
            {
                return true;
            }
        }
        return false;
    }
}
