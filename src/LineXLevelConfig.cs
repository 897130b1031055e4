/*
 * Singleton created on first access that holds the level table: five tutorial levels played first,
 * then fourteen regular levels that repeat in a cycle. getLevelDataByLevel maps a running level
 * number onto that table, so any non-negative number yields a level.
 */
using System.Collections.Generic;
using UnityEngine;

public class LineXLevelConfig
{
    private static LineXLevelConfig _ins;
    public int totalTime = 300;
    public List<LineXLevelData> levels;
    public List<LineXLevelData> levels_tutorial;
    public static LineXLevelConfig ins
    {
        get
        {
            if (_ins == null)
            {
                _ins = new LineXLevelConfig();
            }
            return _ins;
        }
    }
    public LineXLevelConfig()
    {
        levels = new List<LineXLevelData>();
        levels_tutorial = new List<LineXLevelData>();
        // int levelId, int gridSize, int gridLineCount)
        LineXLevelData l0 = new LineXLevelData(0,2,1,1,2,2);
        // Arguments follow the LineXLevelData constructor: id, board side, line count, added time,
        // added score, effect count. For example, l1 is a 3×3 board with one line.
        LineXLevelData l1 = new LineXLevelData(1,3,1,2,4,2);
        LineXLevelData l2 = new LineXLevelData(2,3,2,3,6,3);
        LineXLevelData l3 = new LineXLevelData(3,4,2,4,6,4);
        LineXLevelData l4 = new LineXLevelData(4,4,3,4,8,4);

        LineXLevelData l5 = new LineXLevelData(5,5,3,5,10,5);
        LineXLevelData l6 = new LineXLevelData(6,5,4,5,10,5);
        LineXLevelData l7 = new LineXLevelData(7,5,5,6,15,6);
        LineXLevelData l8 = new LineXLevelData(8,5,5,6,15,6);
        LineXLevelData l9 = new LineXLevelData(9,6,4,7,20,6);
        LineXLevelData l10 = new LineXLevelData(10,6,4,7,20,6);
        LineXLevelData l11 = new LineXLevelData(11,6,4,7,20,6);
        LineXLevelData l12 = new LineXLevelData(12,6,5,8,30,7);
        LineXLevelData l13 = new LineXLevelData(13,6,5,8,30,7);
        LineXLevelData l14 = new LineXLevelData(14,6,5,8,30,7);
        LineXLevelData l15 = new LineXLevelData(15,6,5,8,30,7);
        LineXLevelData l16 = new LineXLevelData(16,6,6,9,40,7);
        LineXLevelData l17 = new LineXLevelData(17,6,6,9,40,7);
        LineXLevelData l18 = new LineXLevelData(18, 7, 7, 10, 50, 8);
        levels_tutorial.Add(l0);
        levels_tutorial.Add(l1);
        levels_tutorial.Add(l2);
        levels_tutorial.Add(l3);
        levels_tutorial.Add(l4);
        levels.Add(l5);
        levels.Add(l6);
        levels.Add(l7);
        levels.Add(l8);
        levels.Add(l9);
        levels.Add(l10);
        levels.Add(l11);
        levels.Add(l12);
        levels.Add(l13);
        levels.Add(l14);
        levels.Add(l15);
        levels.Add(l16);
        levels.Add(l17);
        levels.Add(l18);
    }

    public LineXLevelData getLevelDataByLevel(int levelIndex)
    {
        if (levelIndex < levels_tutorial.Count)
        {
            return levels_tutorial[levelIndex];
        }
        else
        {
            // Skips past the tutorial levels and wraps over the regular list, e.g. levelIndex 5
            // gives 0 (l5), 18 gives 13 (l18) and 19 wraps back to 0. A negative index takes the
            // first branch and is out of range.
            int _index = (levelIndex - levels_tutorial.Count) % levels.Count;
            return levels[_index];
        }
    }
}
