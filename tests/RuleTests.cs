/*
 * Checks the rules the game logic rests on. RuleTests works on plain objects: it checks the board
 * LineXMap generates, the level table lookup, GameEventMgr registration, and how Decayer falls
 * over a fixed 0.25 s frame. LinkTests runs a real game and calls LineXMapLink's down, move and up
 * handlers directly with cell world points, checking the links left between cells and the score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shapes;
using UnityEngine;
using Xunit;

/// <summary>The rules that the jobs rest on: the board maker, the level table, events and Decayer.</summary>
public class RuleTests
{
    [Theory]
    [InlineData(2, 1)]
    [InlineData(3, 2)]
    [InlineData(5, 3)]
    [InlineData(6, 5)]
    [InlineData(7, 7)]
    public void BoardMakerCoversEveryCellOnceWithLinesOfNeighbours(int size, int lineCount)
    {
        LineXMap map = new LineXMap();
        map.Init(size, lineCount);
        Assert.True(map.isSucc);
        // Starts are cells with no preGrid, and there may be fewer of them than lineCount asked
        // for.
        List<LineXGrid> starts = map.grids.Cast<LineXGrid>().Where(g => g.preGrid == null).ToList();
        Assert.InRange(starts.Count, 1, lineCount);
        HashSet<LineXGrid> seen = new HashSet<LineXGrid>();
        foreach (LineXGrid start in starts)
        {
            List<LineXGrid> cells = new List<LineXGrid>();
            // Walks each line along nextGrid. Every cell must be new, keep the start's lineIndex
            // and sit one orthogonal step from the cell before it, meaning a Manhattan distance of
            // 1.
            for (LineXGrid g = start; g != null; g = g.nextGrid)
            {
                Assert.True(seen.Add(g));
                Assert.Equal(start.lineIndex, g.lineIndex);
                if (cells.Count > 0) Assert.Equal(1, Math.Abs(g.xIndex - cells[^1].xIndex) + Math.Abs(g.yIndex - cells[^1].yIndex));
                cells.Add(g);
            }
            Assert.True(cells.Count >= 3);
        }
        // Together the lines must cover all size * size cells.
        Assert.Equal(size * size, seen.Count);
    }

    [Fact]
    public void LevelTableStartsAgainAtItsSixthEntryAfterTheLast()
    {
        LineXLevelConfig config = LineXLevelConfig.ins;
        // Levels 19 and 20 give ids 5 and 6, so past level 18 the lookup cycles back into the
        // table instead of failing.
        Assert.Equal(new[] { 4, 5, 18, 5, 6 }, new[] { 4, 5, 18, 19, 20 }.Select(i => config.getLevelDataByLevel(i).levelId));
    }

    [Fact]
    public void EventsReachEachHandlerOnceUntilItIsUnregistered()
    {
        GameEventMgr events = new GameEventMgr();
        int a = 0, b = 0;
        Action<object> countA = _ => a++;
        Action<object> countB = _ => b++;
        events.RegisterEvent("E", countA);
        // Registering countA a second time still makes it fire only once per dispatch.
        events.RegisterEvent("E", countA);
        events.RegisterEvent("E", countB);
        events.DispatchEvent("E");
        events.UnRegisterEvent("E", countA);
        // Unregistering under a different event name leaves countB in place, so b counts both
        // dispatches while a counts only the first.
        events.UnRegisterEvent("other", countB);
        events.DispatchEvent("E");
        Assert.Equal((1, 2), (a, b));
    }

    [Fact]
    public void DecayerFallsByItsSpeedNeverBelowZeroAndFollowsItsCurve()
    {
        Engine.NewScene();
        Engine.Frame(0.25f);
        // With speed 1 and a 0.25 s frame, t falls from 1 to 0.75; with an empty curve, value is
        // 1.5 and valueInv is the remaining 0.5 of the magnitude of 2.
        Decayer d = new Decayer { decaySpeed = 1, magnitude = 2, curve = new AnimationCurve() };
        d.SetT(1);
        d.Update();
        Assert.Equal((0.75f, 1.5f, 0.5f), (d.t, d.value, d.valueInv));
        d.curve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        d.Update();
        Assert.Equal((0.5f, 1f), (d.t, d.value));
        d.SetT(1);
        d.Update();
        Assert.Equal((0.5f, 1.5f), (d.value, d.valueInv));
        // Here 0.1 - 0.25 would go negative, so t stops at 0. With the linear curve, value rises
        // as t falls: t 0.5 gives 1, t 0.75 gives 0.5 and t 0 gives 2.
        d.SetT(0.1f);
        d.Update();
        Assert.Equal((0f, 2f), (d.t, d.value));
    }
}

/// <summary>LineXMapLink's rules, on the board of a running game.</summary>
public class LinkTests : GameTest
{
    static LineXMapLink Link
    {
        get { return DrawLineX.ins.mapLink; }
    }

    /// <summary>
    /// Presses on the first cell, moves across the middle ones and releases on the last, in the
    /// same order as a real drag.
    /// </summary>
    static void Drag(params LineXGrid[] cells)
    {
        Link.onCLICK_DOWN_GRID(cells[0].worldPoint);
        foreach (LineXGrid g in cells.Skip(1)) Link.onMOVE_CHANGE_GRID(g.worldPoint);
        Link.onCLICK_UP_GRID(cells[^1].worldPoint);
    }

    [Fact]
    public void AnotherLinesEndBallIsNotLinked()
    {
        StartGame();
        LineXGrid from = null, to = null;
        // Makes new 5-size, 3-line boards up to 200 times until some end ball borders an end ball
        // of another line; the last such pair found is used.
        for (int i = 0; i < 200 && to == null; i++)
        {
            DrawLineX.ins.InitWinSizeAndLineCount(5, 3);
            foreach (LineXGrid g in Map.grids.Cast<LineXGrid>().Where(g => g.GetIsStartOrEndPoint()))
            {
                LineXGrid other = new[] { g.gridUp, g.gridDown, g.gridLeft, g.gridRight }
                    .FirstOrDefault(n => n != null && n.GetIsStartOrEndPoint() && n.lineIndex != g.lineIndex);
                if (other != null) (from, to) = (g, other);
            }
        }
        Drag(from, to);
        Assert.Null(from.pLinkNext);
        Assert.Null(to.pLinkPre);
    }

    [Fact]
    public void SteppingBackCostsAPoint()
    {
        StartGame();
        FinishLevel();
        LineXGrid[] cells = Line(Starts()[0]);
        // Going out to cells[1] and back to cells[0] undoes the link, and the score drops to 1.
        Drag(cells[0], cells[1], cells[0]);
        Assert.Null(cells[0].pLinkNext);
        Assert.Equal(1, MainGameLogic.ins.currentScore);
    }

    [Fact]
    public void JoiningOntoTheTipOfTheOtherEndsChainReversesItAndCompletes()
    {
        StartGame();
        LineXGrid[] c = Line(Starts()[0]);
        Drag(c[0], c[1]);
        // Two separate chains, c0 to c1 and c3 to c2, do not yet complete the line.
        Drag(c[3], c[2]);
        Assert.False(Link.fadeout);
        Drag(c[2], c[1]);
        // Joining c2 onto c1 reverses c0's chain, so the whole line now runs c3, c2, c1, c0 and
        // has no link past c0.
        Assert.Equal((c[3], c[2], c[1]), (c[2].pLinkPre, c[1].pLinkPre, c[0].pLinkPre));
        Assert.Null(c[0].pLinkNext);
        Assert.True(Link.fadeout);
    }
}
