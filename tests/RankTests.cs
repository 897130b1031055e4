/*
 * Drives the rank list, the score upload view and the HTTP helper through a running game, checking
 * both their on-screen text and what the rank server ends up storing. Each test starts the rank
 * server, then uses Get to seed or read its list directly, while Do, RunUntil and Settle push
 * frames until the UI has reacted. A new top score comes from starting a game, finishing one level
 * and giving up. The last test runs its own HttpListener that echoes each request, so the helper's
 * GET, JSON POST and failure callback can be read back as text.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rank list, the record upload and the HTTP calls, against stand-in servers on loopback.</summary>
public class RankTests : GameTest
{
    static readonly HttpClient http = new HttpClient();

    /// <summary>
    /// Blocks on the result, so a seeded upload is stored on the server before the next UI step
    /// runs.
    /// </summary>
    static string Get(string path)
    {
        return http.GetStringAsync(RankViewScript.RankServer + path).Result;
    }

    static Text TextOf(string name)
    {
        return Find(name).GetComponent<Text>();
    }

    /// <summary>Ends a game that has scored 2, a new top score.</summary>
    static void EndGameWithANewTopScore()
    {
        StartGame();
        FinishLevel();
        Do("click GiveUpButton");
    }

    /// <summary>
    /// Runs 60 frames with a 5 ms sleep after each, giving background HTTP replies time to arrive
    /// and be handled, so a later assertion that something is absent does not pass just because a
    /// reply is still in flight.
    /// </summary>
    static void Settle()
    {
        for (int i = 0; i < 60; i++)
        {
            Engine.Frame(Program.FrameTime);
            Thread.Sleep(5);
        }
    }

    [Fact]
    public void RankListShowsTheBestTwentyBestFirstOrSaysItIsEmpty()
    {
        StartRankServer();
        Do("click RankViewButton");
        // The first open finds the server list empty, so the view shows its empty-list text rather
        // than rows.
        RunUntil(() => TextOf("ScoreRankText").text == "暂无排名信息");
        // Sends 21 uploads scoring i * 10, one more than the list shows, so p1 with 10 must fall
        // off the bottom.
        for (int i = 1; i <= 21; i++) Get("/xline/upRank/p" + i + "/" + i * 10 + "/sign");
        // Closing removes the view, so reopening it makes a fresh fetch that sees the seeded
        // scores.
        Do("click CloseRankViewButton");
        Assert.Null(Find("RankView"));
        Do("click RankViewButton");
        RunUntil(() => TextOf("ScoreRankText").text.StartsWith("<color"));
        string[] rows = TextOf("ScoreRankText").text.Split('\n', StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal(20, rows.Length);
        // Rows run from p21 with 210 down to p2 with 20; the first three rows each get their own
        // colour and the rest share one.
        Assert.Equal("<color=#ffff00ff>№1\tp21\t210</color>", rows[0]);
        Assert.Equal("<color=#d7f1f0ff>№2\tp20\t200</color>", rows[1]);
        Assert.Equal("<color=#e7b764ff>№3\tp19\t190</color>", rows[2]);
        Assert.Equal("<color=#9A9A9Aff>№20\tp2\t20</color>", rows[19]);
    }

    [Fact]
    public void NewTopScoreIsUploadedUnderANameOfTwoOrMore()
    {
        StartRankServer();
        PlayerPrefs.SetString("myName", "Bob");
        EndGameWithANewTopScore();
        RunUntil(() => Find("UpRankScoreView") != null);
        // The name field starts out filled from the saved myName.
        Assert.Equal("Bob", Find("InputField").GetComponent<InputField>().text);
        Assert.Equal("恭喜你!!!\n获得了 <color=#e7b764ff> 2 </color>分排在第 <color=#e7b764ff> 1 </color>名", TextOf("CurScoreRankText").text);
        Do("type A", "click UpRankScoreButton");
        // A one-character name is refused with this tip, and the view stays open.
        Assert.Equal("<color=#ff0000ff>名称至少需要两个字符</color>", TextOf("nameTipsText").text);
        Do("type Alice", "click UpRankScoreButton");
        RunUntil(() => Find("UpRankScoreView") == null);
        // A successful upload saves the typed name to myName, and the server then holds only this
        // one entry.
        Assert.Equal("Alice", PlayerPrefs.GetString("myName"));
        Assert.Equal("[{\"n\":\"Alice\",\"s\":2}]", Get("/xline/getRank"));
    }

    [Fact]
    public void ScoreBelowOthersPlacesAfterThemAndClosingSendsNothing()
    {
        StartRankServer();
        Get("/xline/upRank/Zed/100/sign");
        EndGameWithANewTopScore();
        RunUntil(() => Find("UpRankScoreView") != null);
        // Zed's 100 ranks above the player's 2, so the view places the player second.
        Assert.EndsWith("排在第 <color=#e7b764ff> 2 </color>名", TextOf("CurScoreRankText").text);
        Do("click CloseUpRankScoreViewButton");
        Settle();
        Assert.Null(Find("UpRankScoreView"));
        // Closing the view instead of uploading leaves the server list unchanged.
        Assert.Equal("[{\"n\":\"Zed\",\"s\":100}]", Get("/xline/getRank"));
    }

    [Fact]
    public void ScoreThatWouldNotPlaceOnAFullListOpensNothing()
    {
        StartRankServer();
        // Twenty entries of 100 fill the list, so a score of 2 would not place; no upload view
        // opens, but topScore is still saved locally.
        for (int i = 0; i < 20; i++) Get("/xline/upRank/p" + i + "/100/sign");
        EndGameWithANewTopScore();
        Settle();
        Assert.Null(Find("UpRankScoreView"));
        Assert.Equal(2, PlayerPrefs.GetInt("topScore"));
    }

    [Fact]
    public void HttpApiSendsGetAndJsonPostAndHandsOnAFailure()
    {
        int port = FreePort();
        server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    HttpListenerContext c = server.GetContext();
                    string body = new StreamReader(c.Request.InputStream).ReadToEnd();
                    // Echoes method, path, content type and body joined by spaces, so a GET with
                    // no content type and an empty body reads "GET /a" followed by two spaces.
                    byte[] reply = System.Text.Encoding.UTF8.GetBytes(c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath + " " + c.Request.ContentType + " " + body);
                    c.Response.OutputStream.Write(reply, 0, reply.Length);
                    c.Response.Close();
                }
            }
            catch (HttpListenerException)
            {
            }
        }) { IsBackground = true }.Start();
        string got = null;
        VP.HttpApi.ins.GetRequest2("http://127.0.0.1:" + port + "/a", s => got = s);
        RunUntil(() => got != null);
        Assert.Equal("GET /a  ", got);
        got = null;
        VP.HttpApi.ins.PostRequest2("http://127.0.0.1:" + port + "/b", "{\"k\":1}", s => got = s);
        RunUntil(() => got != null);
        Assert.Equal("POST /b application/json {\"k\":1}", got);
        got = null;
        // Clears the printed log so the final check sees only this failure's output.
        Printed();
        // A second free port has nothing listening, so the connection is refused and the callback
        // receives the error text, which is also printed with an "error " prefix.
        VP.HttpApi.ins.GetRequest2("http://127.0.0.1:" + FreePort() + "/", s => got = s);
        RunUntil(() => got != null);
        Assert.Contains("refused", got);
        Assert.Contains("error " + got, Printed());
    }
}
