using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One scene a test, loaded by Player's own Scene with a fresh prefs file, its frames stepped in game time.</summary>
public abstract class GameTest : IDisposable
{
    readonly StringWriter output = new StringWriter();
    protected HttpListener server;

    protected GameTest()
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "xline-test-" + Guid.NewGuid() + ".json");
        RankViewScript.RankServer = "http://127.0.0.1:" + FreePort();
        Engine.Out = output;
        Scene.Load();
        Run(0.1f);
    }

    public void Dispose()
    {
        server?.Stop();
        File.Delete(PlayerPrefs.path);
    }

    protected static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    protected void StartRankServer()
    {
        int port = FreePort();
        server = RankServer.Start(port);
        RankViewScript.RankServer = "http://127.0.0.1:" + port;
    }

    protected static void Run(float seconds)
    {
        for (float t = 0; t < seconds; t += Program.FrameTime) Engine.Frame(Program.FrameTime);
    }

    /// <summary>Steps frames until the condition holds, waiting on the network between them.</summary>
    protected static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            Engine.Frame(Program.FrameTime);
            Thread.Sleep(5);
        }
        Assert.True(done());
    }

    /// <summary>Applies the player's lines, a frame each, as the start does.</summary>
    protected static void Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Apply(line);
            Engine.Frame(Program.FrameTime);
        }
    }

    /// <summary>The lines printed since the last call.</summary>
    protected string[] Printed()
    {
        string[] lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        output.GetStringBuilder().Clear();
        return lines;
    }

    protected static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    protected static LineXMap Map
    {
        get { return DrawLineX.ins.xmap; }
    }

    protected static string At(string verb, LineXGrid g)
    {
        return verb + " " + g.worldPoint.x.ToString(CultureInfo.InvariantCulture) + " " + g.worldPoint.y.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>The board's line that starts at this end, from end to end.</summary>
    protected static LineXGrid[] Line(LineXGrid start)
    {
        System.Collections.Generic.List<LineXGrid> cells = new System.Collections.Generic.List<LineXGrid>();
        for (LineXGrid g = start; g != null; g = g.nextGrid) cells.Add(g);
        return cells.ToArray();
    }

    protected static LineXGrid[] Starts()
    {
        return Map.grids.Cast<LineXGrid>().Where(g => g.preGrid == null).ToArray();
    }

    /// <summary>Drags along every line of the board, as the player would, leaving out the last cell of the last line when asked.</summary>
    protected static void Solve(bool leaveLast = false)
    {
        LineXGrid[] starts = Starts();
        foreach (LineXGrid start in starts)
        {
            LineXGrid[] cells = Line(start);
            if (leaveLast && start == starts[^1]) cells = cells[..^1];
            Do(At("down", cells[0]));
            foreach (LineXGrid c in cells.Skip(1)) Do(At("move", c));
            Do(At("up", cells[^1]));
        }
    }

    protected static void StartGame()
    {
        Do("click StartButton");
        Run(0.1f);
    }

    /// <summary>Finishes the level on the board and waits for the next one.</summary>
    protected static void FinishLevel()
    {
        Solve();
        Run(4);
    }
}
