// Stand-in for the game's status server ("where to go") and its content host: not the game's code.
// An HttpListener on 127.0.0.1 that answers
//   GET /whereto/{name}?build=..&t=..  with the game status JSON the game reads (GameStatusData),
//   GET /ping                           with "ok" (the network check),
//   GET /content/{path}                 with the file of that path under ContentFolder (templates).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed class GameServer : IDisposable
{
    private readonly HttpListener m_Listener = new HttpListener();
    private readonly List<string> m_Requests = new List<string>();

    public int Port { get; private set; }
    public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }
    public string PingUrl { get { return BaseUrl + "/ping"; } }

    // The game status it answers with.
    public int CensusVersion { get; set; } = 1;
    public int BundlesVersion { get; set; }
    public string CurrentVersion { get; set; } = "1.0.0";
    public string MinimumVersion { get; set; } = "1.0.0";
    public string Keywords { get; set; } = "";
    /// <summary>How far the server's clock runs ahead of this machine's (a test's time away from the game).</summary>
    public TimeSpan ClockOffset { get; set; }
    /// <summary>Folder served under /content; the status names it as the content host.</summary>
    public string ContentFolder { get; set; }

    /// <summary>The paths (with query) requested so far, oldest first.</summary>
    public IList<string> Requests { get { lock (m_Requests) return m_Requests.ToArray(); } }

    /// <summary>Starts on the given port, or on a free one when the port is 0.</summary>
    public static GameServer Start(int port = 0)
    {
        var server = new GameServer();
        server.Port = port != 0 ? port : FreePort();
        server.m_Listener.Prefixes.Add(server.BaseUrl + "/");
        server.m_Listener.Start();
        new Thread(server.Serve) { IsBackground = true, Name = "GameServer" }.Start();
        return server;
    }

    public void Dispose()
    {
        try { m_Listener.Stop(); m_Listener.Close(); } catch (ObjectDisposedException) { }
    }

    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    private void Serve()
    {
        while (m_Listener.IsListening)
        {
            HttpListenerContext context;
            try { context = m_Listener.GetContext(); }
            catch (Exception) { return; }
            try { Answer(context); }
            catch (Exception e) { Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); }
        }
    }

    private void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        lock (m_Requests) m_Requests.Add(context.Request.Url.PathAndQuery);

        if (path == "/ping")
            Reply(context, 200, "text/plain", Encoding.UTF8.GetBytes("ok"));
        else if (path.StartsWith("/whereto/", StringComparison.Ordinal))
            Reply(context, 200, "application/json", Encoding.UTF8.GetBytes(StatusJson()));
        else if (path.StartsWith("/content/", StringComparison.Ordinal) && ContentFolder != null)
            ReplyFile(context, Uri.UnescapeDataString(path.Substring("/content/".Length)));
        else
            Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
    }

    /// <summary>The keys are the ones GameStatusData maps; serverTime is in Unix seconds.</summary>
    public string StatusJson()
    {
        long now = (DateTimeOffset.UtcNow + ClockOffset).ToUnixTimeSeconds();
        string host = ContentFolder != null ? BaseUrl + "/content" : BaseUrl;
        return string.Format(CultureInfo.InvariantCulture,
            "{{\"censusVersion\":{0},\"bundlesVersion\":{1},\"currentVersion\":\"{2}\",\"minimumVersion\":\"{3}\"," +
            "\"host\":\"{4}\",\"bundlesReset\":\"\",\"keywords\":\"{5}\",\"serverTime\":{6}}}",
            CensusVersion, BundlesVersion, CurrentVersion, MinimumVersion, host, Keywords, now);
    }

    private void ReplyFile(HttpListenerContext context, string relativePath)
    {
        string file = Path.Combine(ContentFolder, relativePath);
        if (!File.Exists(file))
            Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
        else
            Reply(context, 200, "application/octet-stream", File.ReadAllBytes(file));
    }

    private static void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = contentType;
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.OutputStream.Close();
    }
}
