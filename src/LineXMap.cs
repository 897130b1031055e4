/*
 * Builds a size×size board of LineXGrid cells and searches at random for a way to cover every cell
 * with at most lineCount lines, each at least three cells long. Init creates and wires the cells,
 * computes their world points and runs the search, and Refresh reruns the search on the same
 * cells. An attempt restarts when a line comes out too short, a free cell is boxed in, or the line
 * count overshoots. DrawMap hands the board to LinkViewManager, and FindNearLineXGrid maps a world
 * point back to a cell.
 */
using DG.Tweening;
using Shapes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LineXMap
{
    /// <summary>
    /// All cells in creation order: x outer, y inner, so cell (x, y) sits at index x * size + y.
    /// </summary>
    public ArrayList grids;
    /// <summary>
    /// The same cells keyed as "x_y"; keys that are missing here leave edge cells with null
    /// neighbours.
    /// </summary>
    public Dictionary<string, LineXGrid> gridMap;
    public bool isSucc;
    public LineXGrid firstGrid;
    public int size = 8;
    public int lineCount = 8;
    Color[] randomColors;
    public LineXMapLink mapLink;
    /// <summary>
    /// Incremented on every Init and Refresh and passed to LinkViewManager along with the cells.
    /// </summary>
    public int createIndex;
    private int _tryCount;
    private int _hasPickGridCount;
    /// <summary>
    /// Best coverage any attempt has reached; it is kept across attempts and only logged when the
    /// search gives up.
    /// </summary>
    private int _MaxHasPickGridCount;


    public void Init(int size, int lineCount)
    {
        this.size = size;
        this.lineCount = lineCount;
        createIndex++;
        // One colour per line, indexed in DrawMapLines by LineXGrid.lineIndex and pLinkLineIndex.
        randomColors = LineXStyles.GetRandomColors(lineCount);
        isSucc = false;
        // 横坐标 0,1,2,3,4,5,6,7  Grid点 x*size
        // 纵坐标 0,1,2,3,4,5,6,7  Grid点 y*size
        grids = new ArrayList();
        gridMap = new Dictionary<string, LineXGrid>();
        //1.创建所有格子 两个点一条线
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                LineXGrid grid = new LineXGrid();
                if (i == 0 && j == 0)
                {
                    firstGrid = grid;
                }
                grid.xIndex = i;
                grid.yIndex = j;
                grids.Add(grid);
                string key = i + "_" + j;
                gridMap[key] = grid;
            }
        }
        // Neighbours are looked up by key, so an off-board key such as "0_-1" simply fails and
        // leaves that side null.
        foreach (LineXGrid grid in grids)
        {
            string keyUp = grid.xIndex + "_" + (grid.yIndex - 1);
            string keyDown = grid.xIndex + "_" + (grid.yIndex + 1);

            string keyLeft = (grid.xIndex - 1) + "_" + grid.yIndex;

            string keyRight = (grid.xIndex + 1) + "_" + grid.yIndex;
            if (gridMap.TryGetValue(keyUp, out LineXGrid gridUp))
            {
                grid.gridUp = gridUp;
            }
            if (gridMap.TryGetValue(keyDown, out LineXGrid gridDown))
            {
                grid.gridDown = gridDown;
            }
            if (gridMap.TryGetValue(keyLeft, out LineXGrid gridLeft))
            {
                grid.gridLeft = gridLeft;
            }
            if (gridMap.TryGetValue(keyRight, out LineXGrid gridRight))
            {
                grid.gridRight = gridRight;
            }
        }
        InitMapPoints();
        GenerateLevelData();
    }

    public LineXGrid GetLineXGridByIndex(int xIndex, int yIndex)
    {
        LineXGrid lineXGrid;
        string key = xIndex + "_" + yIndex;
        gridMap.TryGetValue(key, out lineXGrid);
        return lineXGrid;
    }

    /// <summary>
    /// Reruns generation on the existing cells; neighbours and world points stay as Init left them.
    /// </summary>
    public void Refresh()
    {
        createIndex++;
        _tryCount = 0;
        isSucc = false;
        GenerateLevelData();
    }

    public void GenerateLevelData()
    {
        _tryCount = 0;
        // Retries whole attempts until one returns at most lineCount lines. After 1,000,000 tries
        // it stops, leaving isSucc false and the cells holding the last failed attempt.
        while (true)
        {
            ArrayList lines = PickLineListData();
            _tryCount++;
            if (_tryCount > 1000000)
            {
                Debug.Log("已运行100万次,仍然无法成功!MaxHasPickGridCount:" + _MaxHasPickGridCount);
                break;
            }
            if (lines != null && lines.Count <= lineCount)
            {
                isSucc = true;
                break;
            }
        }
    }

    //选择一条当前行数据
    private LineXLineData PickLineData(bool lastLine, int lineIndex)
    {
        LineXGrid randomGrid = FindRandomGrid();
        if (randomGrid != null)
        {
            LineXLineData lineData = new LineXLineData();
            // Aims for an even share of the board plus a random -5..4 (int Random.Range excludes
            // 5), with a minimum of 3. For example, a 6×6 board with 4 lines gives 9 + r, so 4 to
            // 13.
            int _needCount = (size * size / lineCount) + UnityEngine.Random.Range(-5, 5);
            if (_needCount < 3)
            {
                _needCount = 3;
            }
            if (lastLine)
            {
                // The last allowed line asks for every cell still free, so the attempt can finish
                // with exactly lineCount lines.
                _needCount = GetRemainPickCount();
            }
            lineData.Init(randomGrid, _needCount, lineIndex);
            return lineData;
        }
        return null;
    }
    //查找剩余格子
    private int GetRemainPickCount()
    {
        return grids.Count - _hasPickGridCount;
    }

    //查找一个随机的格子
    private LineXGrid FindRandomGrid()
    {
        ArrayList list = new ArrayList();
        ArrayList signals = new ArrayList();
        foreach (LineXGrid grid in grids)
        {
            if (grid.pickFlag == false)
            {
                // A free cell with no free neighbour can no longer join any line of three or more,
                // so the attempt is abandoned at once.
                if (grid.CheckIsDeath())
                {
                    return null;
                }
                if (grid.CheckIsSingle())
                {
                    signals.Add(grid);
                }
                list.Add(grid);
            }
        }
        //有单一节点优先选择
        if (signals.Count > 0)
        {
            // Cells with exactly one free neighbour are started first, since a line starting
            // elsewhere could take that neighbour and box them in.
            int rIndex = Random.Range(0, signals.Count);
            return (LineXGrid)signals[rIndex];
        }
        if (list.Count > 0)
        {
            int rIndex = Random.Range(0, list.Count);
            return (LineXGrid)list[rIndex];
        }
        return null;
    }

    //选取一组新的线数据
    //1.先随机一个没有被选择的格子 首选是单一节点（剩余边上只有一个可以选择的格子）

    private ArrayList PickLineListData()
    {
        ArrayList lines = new ArrayList();
        _hasPickGridCount = 0;
        // Clears both the generation chain and the link chain on every cell, so each attempt
        // starts from an empty board.
        foreach (LineXGrid grid in grids)
        {
            grid.pickFlag = false;
            grid.preGrid = null;
            grid.nextGrid = null;
            grid.pLinkNext = null;
            grid.pLinkPre = null;
            grid.pLinkLineIndex = 0;
        }
        while (true)
        {
            bool lastLine = lines.Count == lineCount - 1;
            LineXLineData line = PickLineData(lastLine, lines.Count);
            // A missing start cell or a line under three cells makes the whole attempt fail.
            if (line == null || line.hasCount < 3)
            {
                //生成数据失败
                return null;
            }
            _hasPickGridCount += line.hasCount;
            lines.Add(line);
            if (lines.Count == lineCount && _hasPickGridCount == grids.Count)
            {
                break;
            }
            if (lines.Count > lineCount)
            {
                return null;
            }
            if (_hasPickGridCount > _MaxHasPickGridCount)
            {
                _MaxHasPickGridCount = _hasPickGridCount;
            }
            // Full coverage with fewer than lineCount lines also ends the attempt, and
            // GenerateLevelData accepts it because the count is not above lineCount.
            if (_hasPickGridCount >= grids.Count)
            {
                break;
            }
        }
        return lines;
    }

    public void DrawMap()
    {
        DrawMapGrid();
        DrawMapLines();
        if (LinkViewManager.ins != null)
        {
            LinkViewManager.ins.UpdateLinkView(grids, createIndex, mapLink);
        }
    }
    /// <summary>
    /// Shifts grid units so the board is centred on the origin, e.g. for size 4 the x range 0..4
    /// becomes -2..2.
    /// </summary>
    private Vector3 HandleOffset(Vector3 vec)//计算偏移量
    {
        return new Vector3
        {
            x = vec.x - size / 2f,
            y = vec.y - size / 2f,
            z = vec.z
        };
    }
    //绘制格子
    public void DrawMapGrid()
    {
        Draw.LineEndCaps = LineEndCap.Square;
        Draw.Thickness = 5;
        // Border corners are given in grid units from (0, 0) to (size, size) and then centred, so
        // for size 6 each edge runs between -3 and 3.
        Vector3 vec1 = new Vector3();
        vec1.z = -1;
        Vector3 vec2 = new Vector3();
        vec2.z = -1;
        //Top
        vec1.x = 0;
        vec1.y = 0;
        vec2.x = 0;
        vec2.y = size;
        vec1 = HandleOffset(vec1);
        vec2 = HandleOffset(vec2);
        vec1.x = size;
        vec1.y = 0;
        vec2.x = 0;
        vec2.y = 0;
        vec1 = HandleOffset(vec1);
        vec2 = HandleOffset(vec2);
        //Right
        vec1.x = size;
        vec1.y = 0;
        vec2.x = size;
        vec2.y = size;
        vec1 = HandleOffset(vec1);
        vec2 = HandleOffset(vec2);
        //Bottom
        vec1.x = 0;
        vec1.y = size;
        vec2.x = size;
        vec2.y = size;
        vec1 = HandleOffset(vec1);
        vec2 = HandleOffset(vec2);
    }
    //绘制线条
    public void DrawMapLines()
    {
        float alpha = 1;
        // mapLink must be set before drawing; while it is fading out, its alphaVal replaces full
        // opacity.
        if (mapLink.fadeout)
        {
            alpha = mapLink.alphaVal;
        }
        Vector3 pv = new Vector3();
        pv.z = -1;
        Vector3 pv1 = new Vector3();
        pv1.z = -1;
        Color defaultColor = new Color(0.6f, 0.6f, 0.6f, 1);

        for (int i = 0; i < grids.Count; i++)
        {
            LineXGrid grid = (LineXGrid)grids[i];
            bool toLeft = grid.nextGrid == null;
            bool toRight = grid.preGrid == null;
            Color pc = randomColors[grid.lineIndex];
            Color plc = randomColors[grid.pLinkLineIndex];
            bool isLL = false;
            // Linked cells also take the colour of the line index stored by the link logic, and
            // both ends of the link get z = -1.
            if (grid.pLinkPre != null || grid.pLinkNext != null)
            {
                isLL = true;
                LineXGrid toGrid = grid.pLinkNext == null ? grid.pLinkPre : grid.pLinkNext;
                plc.a = alpha;
                grid.worldPoint.z = -1;
                toGrid.worldPoint.z = -1;
            }
            pv.x = grid.xIndex + 0.5f;
            pv.y = size - grid.yIndex + 0.5f - 1f;
            pv = HandleOffset(pv);
            // Middle cells use the link colour when linked and the grey default otherwise; end
            // cells use their own line's colour.
            if (!toLeft && !toRight)
            {
                if (isLL)
                {
                    plc.a = alpha;
                }
                else
                {
                    defaultColor.a = alpha;
                }
            }
            else
            {
                if (toLeft)
                {
                    pc.a = alpha;
                    pv.z = -1;
                }
                if (toRight)
                {
                    pc.a = alpha;
                    pv.z = -1;
                }
            }
        }
    }

    public void InitMapPoints()
    {
        for (int i = 0; i < grids.Count; i++)
        {
            LineXGrid grid = (LineXGrid)grids[i];
            Vector3 tmp = new Vector3();
            tmp.z = 0;
            tmp.x = grid.xIndex + 0.5f;
            // yIndex 0 maps to the top row: for size 4, cell (0, 0) gets (0.5, 3.5) before
            // centring and (-1.5, 1.5) after.
            tmp.y = size - grid.yIndex + 0.5f - 1f;
            grid.worldPoint = HandleOffset(tmp);
        }
    }
    public LineXGrid FindNearLineXGrid(Vector3 worldPoint)
    {
        worldPoint.z = 0;
        LineXGrid backGrid = null;
        float backMinRange = 999999;
        for (int i = 0; i < grids.Count; i++)
        {
            LineXGrid tmp = (LineXGrid)grids[i];
            // Stored world points are flattened too, undoing the z = -1 set while drawing, so the
            // distance is measured in the board plane.
            tmp.worldPoint.z = 0;
            float currentRange = Vector3.Distance(tmp.worldPoint, worldPoint);
            // Only cells closer than one unit, the spacing between cells, qualify, and the nearest
            // of them wins; a point off the board returns null.
            if (currentRange < 1 && currentRange < backMinRange)
            {
                backMinRange = currentRange;
                backGrid = tmp;
            }
        }
        return backGrid;
    }
}
