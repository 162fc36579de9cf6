// Stand-in for the game's online high-score server, a game's server that cannot be had here: a
// plain in-memory server on loopback only that answers exactly HSController's three calls.
//   GET /add?name=N&score=S   stores a name and a score          -> "ok"
//   GET /top                  the best scores, best first, up to five, one "name TAB score" line each
//   GET /record               the best score held, or nothing when none is held
// Start: dotnet run --project stubs/ScoreServer -- PORT
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public sealed class ScoreServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly List<KeyValuePair<string, int>> scores = new List<KeyValuePair<string, int>>();

    public ScoreServer(int port)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            int status = 200;
            byte[] body = Encoding.UTF8.GetBytes(Answer(context.Request.Url.AbsolutePath, context.Request.QueryString, ref status));
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    string Answer(string path, NameValueCollection query, ref int status)
    {
        lock (scores)
        {
            switch (path)
            {
                case "/add":
                    int score;
                    if (string.IsNullOrEmpty(query["name"]) || !int.TryParse(query["score"], out score))
                    {
                        status = 400;
                        return "name and a whole score wanted";
                    }
                    scores.Add(new KeyValuePair<string, int>(query["name"], score));
                    return "ok";
                case "/top":
                    return string.Concat(scores.OrderByDescending(s => s.Value).Take(5).Select(s => s.Key + "\t" + s.Value + "\n"));
                case "/record":
                    return scores.Count == 0 ? "" : scores.Max(s => s.Value).ToString();
                default:
                    status = 404;
                    return "not found";
            }
        }
    }

    public void Dispose() => listener.Close();

    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
        using (new ScoreServer(port))
        {
            Console.WriteLine("Score server on http://127.0.0.1:" + port + " - stop with Ctrl+C");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
