// Stand-in for the game's web service and game server: the command line that starts both on 127.0.0.1.
using System;
using System.Threading;

/// <summary>
/// Server.exe --web PORT --game PORT (defaults 8080 and 8081). Runs until standard input closes or Ctrl-C.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int webPort = 8080;
        int gamePort = 8081;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--web")
            {
                webPort = int.Parse(args[++i]);
            }
            else if (args[i] == "--game")
            {
                gamePort = int.Parse(args[++i]);
            }
        }

        ServerHost.Start(webPort, gamePort);
        Console.WriteLine("server ready web=" + webPort + " game=" + gamePort);

        ManualResetEvent stop = new ManualResetEvent(false);
        Console.CancelKeyPress += (sender, e) =>
        {
            e.Cancel = true;
            stop.Set();
        };
        Thread reader = new Thread(() =>
        {
            while (Console.In.ReadLine() != null)
            {
            }
            stop.Set();
        });
        reader.IsBackground = true;
        reader.Start();

        stop.WaitOne();
        ServerHost.Stop();
        return 0;
    }
}

/// <summary>
/// Starts and stops both servers in this process (for the command line and for tests).
/// </summary>
public static class ServerHost
{
    private static WebServer mWebServer;
    private static GameServer mGameServer;

    public static void Start(int webPort, int gamePort)
    {
        World.Started = DateTime.UtcNow;
        mWebServer = new WebServer(webPort, gamePort);
        mWebServer.Start();
        mGameServer = new GameServer(gamePort);
        mGameServer.Start();
    }

    public static void Stop()
    {
        if (mWebServer != null)
        {
            mWebServer.Stop();
            mWebServer = null;
        }
        if (mGameServer != null)
        {
            mGameServer.Stop();
            mGameServer = null;
        }
    }
}
