// Stand-in for the game's rank server (a game's server, not here): keeps the scores in memory and answers the
// two calls that the game makes. Listens on 127.0.0.1, on port 3334 unless a port is given as the argument.
//   GET /xline/getRank                       the best 20 as [{"n": name, "s": score}], best first
//   GET /xline/upRank/{name}/{score}/{sign}  records that name with that score
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public static class RankServer
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 3334;
        Start(port);
        Console.WriteLine("rank server on 127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Answers on a thread of its own until the listener is stopped.</summary>
    public static HttpListener Start(int port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        List<(string n, int s)> scores = new List<(string, int)>();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                string[] path = context.Request.RawUrl.Split('/');
                string reply;
                lock (scores)
                {
                    if (path.Length == 3 && path[1] == "xline" && path[2] == "getRank")
                    {
                        reply = JsonSerializer.Serialize(scores.OrderByDescending(e => e.s).Take(20).Select(e => new { e.n, e.s }));
                    }
                    else if (path.Length == 6 && path[1] == "xline" && path[2] == "upRank" && int.TryParse(path[4], out int score))
                    {
                        scores.Add((Uri.UnescapeDataString(path[3]), score));
                        reply = "{\"code\":0}";
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                        reply = "{\"code\":404}";
                    }
                }
                byte[] body = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return listener;
    }
}
