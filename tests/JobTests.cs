/*
 * Plays the game through its line interface and checks the printed trace and the game's own state.
 * GameTest's constructor gives each test a freshly loaded scene and its own prefs file. Tests
 * drive it with Do, Run and Solve, then read the results through Printed, which returns and clears
 * the lines since its last call. Several tests call Printed once first to drop what loading
 * printed, so later counts see only their own steps. Cells are picked, and counts checked, through
 * the DrawLineX, LinkViewManager and GameTimeMgr singletons.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, played through Player's scene and its lines.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// Builds the objectMap key from the cell's indices, e.g. cell (2, 1) gives "2_1".
    /// </summary>
    static GameObject Ball(LineXGrid g)
    {
        return LinkViewManager.ins.objectMap[g.xIndex + "_" + g.yIndex];
    }

    [Fact]
    public void TitleScreenShowsTheSavedTopScore()
    {
        // These are the lines printed while the constructor loaded the scene and ran its first 0.1
        // s.
        string[] lines = Printed();
        Assert.Contains("text TotalScoreText: 我的最高分:0", lines);
        Assert.Contains("hide GameView", lines);
        Assert.NotNull(Find("StartView"));
        Assert.NotNull(Find("MenuBGM"));
        // Reloading the scene after setting the pref shows that the title reads topScore at load;
        // the prefs file belongs to this test alone.
        PlayerPrefs.SetInt("topScore", 7);
        Scene.Load();
        Run(0.1f);
        Assert.Contains("text TotalScoreText: 我的最高分:7", Printed());
    }

    [Fact]
    public void StartButtonOpensLevelOne()
    {
        // Drops the loading lines, so each count below covers only level one's spawns: two big and
        // two small balls, the four cells the refresh test also counts.
        Printed();
        StartGame();
        string[] lines = Printed();
        Assert.Contains("show GameView", lines);
        Assert.Contains("hide StartView", lines);
        Assert.Contains("text LevelText: 关卡:1", lines);
        Assert.Contains("text ScoreText: 得分:0", lines);
        Assert.Contains("text TimeText: 倒计时:300秒", lines);
        Assert.Equal(2, lines.Count(l => l.StartsWith("new BigBall")));
        Assert.Equal(2, lines.Count(l => l.StartsWith("new SmallBall(Clone)")));
        Assert.NotNull(Find("GameBGM"));
        Assert.Equal(5, DrawLineX.ins.targetOrthographicSize);
    }

    [Fact]
    public void DraggingLinksCellsAndSteppingBackOrPressingAnEndUnlinks()
    {
        StartGame();
        LineXGrid[] cells = Line(Starts()[0]);
        Printed();
        // Pressing an end and moving onto its neighbour makes a link, and the linked cell's ball
        // takes the end's colour: the end's name with "Big" turned to "Small".
        Do(At("down", cells[0]), At("move", cells[1]));
        string[] lines = Printed();
        Assert.Contains("sound linkSound", lines);
        Assert.Contains(lines, l => l.StartsWith("new Link"));
        Assert.Equal(Ball(cells[0]).name.Replace("Big", "Small"), Ball(cells[1]).name);

        // Moving back onto the previous cell removes the last link and costs one point, though the
        // score shown stays at 0.
        Do(At("move", cells[0]));
        lines = Printed();
        Assert.Contains("text ScoreChangeText: -1", lines);
        Assert.Contains("text ScoreText: 得分:0", lines);
        Assert.Contains(lines, l => l.StartsWith("gone Link"));

        // Builds a line of three cells, two links, then presses its end again, which removes both
        // links at once for -2.
        Do(At("up", cells[0]), At("down", cells[0]), At("move", cells[1]), At("move", cells[2]), At("up", cells[2]));
        Printed();
        Do(At("down", cells[0]), At("up", cells[0]));
        lines = Printed();
        Assert.Contains("text ScoreChangeText: -2", lines);
        Assert.Equal(2, lines.Count(l => l.StartsWith("gone Link")));
    }

    [Fact]
    public void FinishingALevelScoresAndOpensTheNext()
    {
        StartGame();
        int before = GameTimeMgr.ins.remainTime;
        Printed();
        // With the last cell left out, the board is not complete, so linkAllSound must not play
        // yet.
        Solve(leaveLast: true);
        string[] lines = Printed();
        Assert.DoesNotContain("sound linkAllSound", lines);
        LineXGrid[] last = Line(Starts()[^1]);
        // Linking the final cell completes the board; the bomb sound follows 2.3 s later, and the
        // next level opens 1.2 s after that.
        Do(At("down", last[^2]), At("move", last[^1]));
        Assert.Contains("sound linkAllSound", lines = lines.Concat(Printed()).ToArray());
        Run(2.3f);
        Assert.Contains("sound linkAllBombSound", lines = lines.Concat(Printed()).ToArray());
        Run(1.2f);
        lines = lines.Concat(Printed()).ToArray();
        Text change = Find("ScoreChangeText").GetComponent<Text>();
        // The gain shows as "+2" in a green colour: red 69/255 and full green.
        Assert.Equal(("+2", 69 / 255f, 1f), (change.text, change.color.r, change.color.g));
        Assert.Contains("text ScoreText: 得分:2", lines);
        Assert.Contains("text LevelText: 关卡:2", lines);
        // The TimeText lines counted since the solve start outnumber the seconds taken by one,
        // hence the +1.
        Assert.Equal(before - lines.Count(l => l.StartsWith("text TimeText")) + 1, GameTimeMgr.ins.remainTime);
        Assert.Equal(9, Map.grids.Count);
        Assert.Equal(2, lines.Count(l => l.StartsWith("gone BigBall")));
        // The camera reaches level two's size 6 only after a further second, while the level one
        // test expects a target of 5.
        Run(1);
        Assert.Equal(6, Camera.main.orthographicSize);
    }

    [Fact]
    public void RefreshShowsANewBoardOfTheSameSize()
    {
        StartGame();
        GameObject[] before = LinkViewManager.ins.objectMap.Values.ToArray();
        Do("click RefreshButton");
        Run(0.1f);
        // Uses == null, which also holds for destroyed objects, so every ball of the old board
        // must be gone.
        Assert.All(before, go => Assert.True(go == null));
        Assert.Equal(4, Map.grids.Count);
        foreach (LineXGrid g in Map.grids)
        {
            Assert.StartsWith(g.GetIsStartOrEndPoint() ? "BigBall" : "SmallBall(", Ball(g).name);
        }
    }

    [Fact]
    public void GivingUpEndsTheGameAndSavesOnlyABeatenTopScore()
    {
        StartGame();
        FinishLevel();
        Printed();
        Do("click GiveUpButton");
        string[] lines = Printed();
        Assert.False(GameTimeMgr.ins.timerRuning);
        Assert.Empty(LinkViewManager.ins.objectMap);
        Assert.Contains("show StartView", lines);
        Assert.Contains("hide GameView", lines);
        Assert.Contains("text TotalScoreText: 我的最高分:2", lines);
        // A second game given up at 0 does not beat 2, so both the title and the saved pref keep
        // 2.
        StartGame();
        Do("click GiveUpButton");
        Assert.Contains("text TotalScoreText: 我的最高分:2", Printed());
        Assert.Equal(2, PlayerPrefs.GetInt("topScore"));
    }

    [Fact]
    public void CountdownTicksAndEndsTheGameAtZero()
    {
        StartGame();
        Printed();
        Run(1);
        Assert.Contains("text TimeText: 倒计时:299秒", Printed());
        // Cutting the time to 2 s lets the countdown reach 0 within 2.1 s of game time, and the
        // game ends there.
        GameTimeMgr.ins.remainTime = 2;
        Run(2.1f);
        string[] lines = Printed();
        Assert.Contains("text TimeText: 倒计时:0秒", lines);
        Assert.Contains("show StartView", lines);
        Assert.Empty(LinkViewManager.ins.objectMap);
        // After the end, the timer must stop printing ticks.
        Run(2);
        Assert.DoesNotContain(Printed(), l => l.StartsWith("text TimeText"));
    }

    [Fact]
    public void ScoreChangeTextRisesOverASecondThenHides()
    {
        StartGame();
        LineXGrid[] cells = Line(Starts()[0]);
        Do(At("down", cells[0]), At("move", cells[1]), At("move", cells[0]));
        Text text = Find("ScoreChangeText").GetComponent<Text>();
        RectTransform rect = (RectTransform)text.transform;
        Assert.Equal("-1", text.text);
        Assert.Equal((1f, 85 / 255f), (text.color.r, text.color.g));
        // The text starts near y -218.5 and rises about 10 units in one second: about halfway at
        // 0.5 s, and at -209 by 1.1 s, when it is gone.
        Assert.InRange(rect.anchoredPosition.y, -219, -218);
        Run(0.5f);
        Assert.InRange(rect.anchoredPosition.y, -215, -213);
        Run(0.6f);
        Assert.Equal(-209, rect.anchoredPosition.y);
        Assert.Null(Find("ScoreChangeText"));
    }

    [Fact]
    public void ButtonsSoundAndTheMusicFollowsTheView()
    {
        Assert.Null(Find("GameBGM"));
        Printed();
        StartGame();
        Assert.Contains("sound clickSound", Printed());
        Assert.NotNull(Find("GameBGM"));
        Assert.Null(Find("MenuBGM"));
        Do("click RefreshButton");
        string[] lines = Printed();
        // Refresh uses its own click2Sound, not the clickSound of the start and give-up buttons.
        Assert.Contains("sound click2Sound", lines);
        Assert.DoesNotContain("sound clickSound", lines);
        Do("click GiveUpButton");
        Assert.Contains("sound clickSound", Printed());
        Assert.NotNull(Find("MenuBGM"));
        Assert.Null(Find("GameBGM"));
    }

    [Fact]
    public void EffectPartsActWhereTheSceneUsesThem()
    {
        StartGame();
        LineXGrid[] cells = Line(Starts()[0]);
        GameObject end = Ball(cells[0]);
        Solve();
        Run(0.1f);
        GameObject small = Ball(cells[1]);
        Transform galaxy = end.transform.Find("Galaxy_Pr_01");
        Assert.True(galaxy.gameObject.activeSelf);
        // Comparing where a fixed local point lands before and after 0.5 s shows that the galaxy
        // effect is turning.
        Vector3 turned = galaxy.localToWorldMatrix.MultiplyPoint(new Vector3(1, 0, 0));
        Run(0.5f);
        Assert.NotEqual(turned, galaxy.localToWorldMatrix.MultiplyPoint(new Vector3(1, 0, 0)));
        Printed();

        // This makes 2.3 s after solving, the explosion phase. The balls' meshes and the links'
        // sublines are hidden, and the fire effects are shown.
        Run(2.2f);
        Transform fire = end.transform.Find("fireExplosionBase");
        Assert.False(end.GetComponent<MeshRenderer>().enabled);
        Assert.True(fire.gameObject.activeSelf);
        Assert.NotEqual(end.transform.localToWorldMatrix.MultiplyPoint(new Vector3(1, 0, 0)), fire.localToWorldMatrix.MultiplyPoint(new Vector3(1, 0, 0)));
        Assert.False(small.GetComponent<MeshRenderer>().enabled);
        Assert.True(small.transform.Find("smallfireExplosionBase").gameObject.activeSelf);
        Assert.All(LinkViewManager.ins.rightLinkMap.Values.Concat(LinkViewManager.ins.downLinkMap.Values),
            link => Assert.False(link.transform.Find("subline").GetComponent<MeshRenderer>().enabled));
        Run(1.1f);
        string[] lines = Printed();
        // One Effect01 spawn and one removal are expected for each of the board's two ends, and
        // the pattern checks that a spawn line carries two numbers.
        Assert.Equal(2, lines.Count(l => Regex.IsMatch(l, @"^new Effect01\(Clone\) -?[\d.]+ -?[\d.]+$")));
        Assert.Equal(2, lines.Count(l => l == "gone Effect01(Clone)"));

        // A ball made straight from the prefab also explodes on SetExplosion. Its fire effect is
        // still there at 4.8 s and gone by 5.1 s.
        GameObject ball = Object.Instantiate(LinkViewManager.ins.bigBallPrefeb[0], new Vector3(), Quaternion.identity);
        Run(0.1f);
        ball.SendMessage("SetExplosion");
        Run(4.8f);
        Assert.NotNull(ball.transform.Find("fireExplosionBase"));
        Run(0.3f);
        Assert.Null(ball.transform.Find("fireExplosionBase"));
    }
}
