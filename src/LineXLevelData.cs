/*
 * Plain parameter set for one level: the board side, how many lines fill it, and per-level time,
 * score and effect-count values; the constructor overwrites every default.
 */
using UnityEngine;

public class LineXLevelData
{
    public int levelId;
    public int gridSize = 6;//网格大小
    public int gridLineCount = 6;//网格线数
    public int addTime = 2;
    public int addScore = 2;
    public int effectCount;

    public LineXLevelData(int levelId, int gridSize, int gridLineCount, int addTime, int addScore, int effectCount)
    {
        this.levelId = levelId;
        this.gridSize = gridSize;
        this.gridLineCount = gridLineCount;
        this.addTime = addTime;
        this.addScore = addScore;
        this.effectCount = effectCount;
    }
}
