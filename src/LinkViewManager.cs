/*
 * Keeps the scene objects that show the grid in step with the link state of the LineXGrid cells.
 * UpdateLinkView receives the full cell list. On a new createIndex it reshuffles the colour
 * mapping and destroys everything. For each cell it then creates missing balls and connectors,
 * swaps a small ball whose linked state changed, removes connectors whose link is gone, and
 * enlarges the ball under the active drag. Objects are kept in dictionaries keyed by the cell's
 * "x_y" index. Giving up or running out of time clears all objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LinkViewManager : MonoBehaviour
{
    public static LinkViewManager ins;
    /// <summary>
    /// 大球类型
    /// </summary>
    public GameObject[] bigBallPrefeb;
    /// <summary>
    /// 小球类型
    /// </summary>
    public GameObject smallBallPrefeb0;
    /// <summary>
    /// Coloured prefabs are picked through colorRemap, whose values run from 0 to 7, so each of
    /// these arrays needs eight entries.
    /// </summary>
    public GameObject[] smallBallPrefeb;
    /// <summary>
    /// 连线类型
    /// </summary>
    public GameObject[] linkPrefeb;
    /// <summary>
    /// 管理
    /// </summary>
    public LineXMapLink mapLink;
    /// <summary>
    /// Big and small balls share this one key space, because a cell holds only one ball.
    /// </summary>
    public Dictionary<string, GameObject> objectMap = new Dictionary<string, GameObject>();
    /// <summary>
    /// Connectors to the right neighbour and to the cell below, each keyed by the cell the
    /// connector starts from.
    /// </summary>
    public Dictionary<string, GameObject> rightLinkMap = new Dictionary<string, GameObject>();
    public Dictionary<string, GameObject> downLinkMap = new Dictionary<string, GameObject>();
    /// <summary>
    /// Records which small ball prefab sits at a key (0 plain, 1 coloured) so that a change of
    /// state can be detected.
    /// </summary>
    public Dictionary<string, int> smallBallStateMap = new Dictionary<string, int>();
    /// <summary>
    /// Starts at -1 so that the first UpdateLinkView always counts as a new board.
    /// </summary>
    public int createIndex = -1;
    /// <summary>
    /// Permutation from line index to prefab index; line indices must be 0 to 7.
    /// </summary>
    int[] colorRemap = new int[8] { 0, 1, 2, 3, 4, 5, 6, 7 };

    /// <summary>
    /// Normal and enlarged scales; the larger one marks the cell currently held by the drag.
    /// </summary>
    private Vector3 bigBallScaleVec0 = new Vector3(0.4f, 0.4f, 0.4f);
    private Vector3 bigBallScaleVec1 = new Vector3(0.5f, 0.5f, 0.5f);
    private Vector3 smallBallScaleVec0 = new Vector3(0.2f, 0.2f, 0.2f);
    private Vector3 smallBallScaleVec1 = new Vector3(0.25f, 0.25f, 0.25f);

    void Start()
    {
        ins = this;
        GameEventMgr.ins.RegisterEvent(GameEvents.GIVE_UP, OnGIVE_UP);
        GameEventMgr.ins.RegisterEvent(GameEvents.TIMMER_OVER, OnTIMMER_OVER);
    }

    void OnGIVE_UP(object param)
    {
        ClearAll();
    }
    void OnTIMMER_OVER(object param)
    {
        ClearAll();
    }
    int GetRandomRemapColorIndex(int lineIndex)
    {
        return colorRemap[lineIndex];
    }

    /// <summary>
    /// Makes 50 random swaps and skips draws with equal indices, so colorRemap stays a permutation
    /// of 0 to 7 while lines get new colours for each board.
    /// </summary>
    void ShuffleColorPrefebs()
    {
        int count = 50;
        int i = 0;
        while (i < count)
        {
            int index0 = UnityEngine.Random.Range(0, 8);
            int index1 = UnityEngine.Random.Range(0, 8);
            if (index0 != index1)
            {
                int tm = colorRemap[index0];
                colorRemap[index0] = colorRemap[index1];
                colorRemap[index1] = tm;
            }
            i++;
        }
    }

    /// <summary>
    /// Incremental refresh: only objects whose state differs are created or destroyed, so the
    /// method can be called every time the links change.
    /// </summary>
    public void UpdateLinkView(ArrayList grids, int createIndex, LineXMapLink mapLink)
    {
        if (this.createIndex != createIndex)
        {
            this.createIndex = createIndex;
            this.mapLink = mapLink;
            ShuffleColorPrefebs();

            // No object from the old board survives this clear, so every object that is created
            // uses the new mapping.
            ClearAll();
        }
        for (int i = 0; i < grids.Count; i++)
        {
            LineXGrid tempGrid = grids[i] as LineXGrid;
            int t = tempGrid.GetPointType();

            // Point types 1 and 2 get big balls. All other cells get small ones, plain when
            // GetLinkState is 0 and coloured otherwise.
            if (t == 1 || t == 2)
            {
                CheckCreateBigBall(tempGrid);
            }
            else
            {
                if (tempGrid.GetLinkState() == 0)
                {
                    CheckCreateSmallBall(tempGrid, 0);
                }
                else
                {
                    CheckCreateSmallBall(tempGrid, 1);
                }
            }

            CheckCreateLinkToRight(tempGrid);
            CheckCreateLinkToDown(tempGrid);
        }
    }

    /// <summary>
    /// Destroy only queues objects for removal at the end of the frame, so these loops do not
    /// change the dictionaries, which are cleared afterwards. createIndex is kept, so the next
    /// UpdateLinkView rebuilds every object into the empty maps.
    /// </summary>
    public void ClearAll()
    {
        foreach (string key in objectMap.Keys)
        {
            Destroy(objectMap[key]);
        }
        objectMap.Clear();
        smallBallStateMap.Clear();

        foreach (string key in rightLinkMap.Keys)
        {
            Destroy(rightLinkMap[key]);
        }
        foreach (string key in downLinkMap.Keys)
        {
            Destroy(downLinkMap[key]);
        }
        rightLinkMap.Clear();
        downLinkMap.Clear();
    }

    void CheckCreateLinkToRight(LineXGrid tempGrid)
    {
        string key = tempGrid.xIndex + "_" + tempGrid.yIndex;
        bool isLinked = tempGrid.GetIsLinkToRight();
        GameObject go = null;
        rightLinkMap.TryGetValue(key, out go);
        if (isLinked == true)
        {
            if (go == null)
            {
                Vector3 pos = new Vector3();
                // Half a unit to the right of the cell centre and rotated 90 degrees about z
                // relative to the downward connector; z -2 matches the depth of the balls.
                pos.x = tempGrid.worldPoint.x + 0.5f;
                pos.y = tempGrid.worldPoint.y;
                pos.z = -2.0f;
                // The colour follows the line being drawn through the cell, not the cell's own
                // lineIndex.
                GameObject prefebGo = this.linkPrefeb[GetRandomRemapColorIndex(tempGrid.pLinkLineIndex)];
                if (prefebGo != null)
                {
                    Quaternion rot = Quaternion.AngleAxis(90, Vector3.forward);
                    GameObject newGo = Instantiate(prefebGo, pos, rot);
                    rightLinkMap[key] = newGo;
                }
            }
        }
        else
        {
            // The link was removed, for example by backtracking, so its connector is destroyed and
            // its key dropped.
            if (go != null)
            {
                Destroy(go);
                rightLinkMap.Remove(key);
            }
        }
    }

    void CheckCreateLinkToDown(LineXGrid tempGrid)
    {
        string key = tempGrid.xIndex + "_" + tempGrid.yIndex;
        bool isLinked = tempGrid.GetIsLinkToDown();
        GameObject go = null;
        downLinkMap.TryGetValue(key, out go);
        if (isLinked == true)
        {
            if (go == null)
            {
                Vector3 pos = new Vector3();
                pos.x = tempGrid.worldPoint.x;
                // Half a unit below the cell centre, with no rotation.
                pos.y = tempGrid.worldPoint.y - 0.5f;
                pos.z = -2.0f;
                GameObject prefebGo = this.linkPrefeb[GetRandomRemapColorIndex(tempGrid.pLinkLineIndex)];
                if (prefebGo != null)
                {
                    Quaternion rot = Quaternion.AngleAxis(0, Vector3.forward);
                    GameObject newGo = Instantiate(prefebGo, pos, rot);
                    downLinkMap[key] = newGo;
                }
            }
        }
        else
        {
            if (go != null)
            {
                Destroy(go);
                downLinkMap.Remove(key);
            }
        }
    }

    void CheckCreateBigBall(LineXGrid tempGrid)
    {
        string key = tempGrid.xIndex + "_" + tempGrid.yIndex;
        GameObject go;
        if (objectMap.TryGetValue(key, out go) == false)
        {
            Vector3 pos = new Vector3();
            pos.x = tempGrid.worldPoint.x;
            pos.y = tempGrid.worldPoint.y;
            pos.z = -2.0f;
            // Endpoints are coloured by their own lineIndex.
            GameObject prefebGo = this.bigBallPrefeb[GetRandomRemapColorIndex(tempGrid.lineIndex)];
            if (prefebGo != null)
            {
                GameObject newGo = Instantiate(prefebGo, pos, Quaternion.identity);
                objectMap[key] = newGo;
                go = newGo;
            }
        }
        bool isMoveTo = false;
        // The ball under the drag head is drawn at scale 0.5 instead of 0.4.
        if (mapLink != null && mapLink.currentGrid == tempGrid)
        {
            isMoveTo = true;
        }
        if (go != null)
        {
            if (isMoveTo == true)
            {
                go.transform.localScale = this.bigBallScaleVec1;
            }
            else
            {
                go.transform.localScale = this.bigBallScaleVec0;
            }
        }
        // Lights or unlights the endpoint ball by messaging its components, according to
        // CheckIsLinkThrough.
        if (tempGrid.CheckIsLinkThrough() == true)
        {
            go.SendMessage("SetIsLight");
        }
        else
        {
            go.SendMessage("SetNoLight");
        }
    }

    void CheckCreateSmallBall(LineXGrid tempGrid, int state)
    {
        string key = tempGrid.xIndex + "_" + tempGrid.yIndex;
        GameObject go;
        if (objectMap.TryGetValue(key, out go) == false)
        {
            Vector3 pos = new Vector3();
            pos.x = tempGrid.worldPoint.x;
            pos.y = tempGrid.worldPoint.y;
            pos.z = -2.0f;
            GameObject prefebGo;
            // State 0 uses the single neutral prefab; state 1 uses the colour of the line passing
            // through the cell.
            if (state == 0)
            {
                prefebGo = this.smallBallPrefeb0;
            }
            else
            {
                prefebGo = this.smallBallPrefeb[GetRandomRemapColorIndex(tempGrid.pLinkLineIndex)];
            }

            if (prefebGo != null)
            {
                GameObject newGo = Instantiate(prefebGo, pos, Quaternion.identity);
                objectMap[key] = newGo;
                smallBallStateMap[key] = state;
                go = newGo;
            }
        }
        else
        {
            int s = -1;
            // A ball whose state changed is destroyed and built again. The recursive call then
            // finds no entry and creates the ball, so it recurses only once.
            if (smallBallStateMap.TryGetValue(key, out s) && s != state)
            {
                Destroy(go);
                objectMap.Remove(key);
                smallBallStateMap.Remove(key);
                CheckCreateSmallBall(tempGrid, state);
                return;
            }
        }
        bool isMoveTo = false;
        if (mapLink != null && mapLink.currentGrid == tempGrid)
        {
            isMoveTo = true;
        }
        if (go != null)
        {
            if (isMoveTo == true)
            {
                go.transform.localScale = this.smallBallScaleVec1;
            }
            else
            {
                go.transform.localScale = this.smallBallScaleVec0;
            }
        }
    }




    void Update()
    {

    }


}
