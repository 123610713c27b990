using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

// The engine stand-in's scene and the game's singletons are static: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs a job as a person would: the server stand-in is started once for the test run, and each
/// call starts the program (the player stand-in) as its own process, types the commands into it
/// and returns what it printed.
/// </summary>
public static class Play
{
    private static readonly int mWebPort;

    static Play()
    {
        mWebPort = FreePort();
        ServerHost.Start(mWebPort, FreePort());
    }

    private static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static string RepositoryRoot()
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "Game.sln")))
        {
            dir = dir.Parent;
        }
        return dir.FullName;
    }

    public static string Run(params string[] commands)
    {
        return RunWith(new string[0], commands);
    }

    /// <summary>
    /// Run with more player options (--prefs FILE, --login-window off).
    /// </summary>
    public static string RunWith(string[] options, params string[] commands)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet");
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        start.ArgumentList.Add("--web");
        start.ArgumentList.Add(mWebPort.ToString());
        start.ArgumentList.Add("--data");
        start.ArgumentList.Add(Path.Combine(RepositoryRoot(), "data"));
        foreach (string option in options)
        {
            start.ArgumentList.Add(option);
        }
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        start.RedirectStandardError = true;
        start.UseShellExecute = false;

        using (Process player = Process.Start(start))
        {
            player.ErrorDataReceived += (s, e) => { };
            player.BeginErrorReadLine();
            foreach (string command in commands)
            {
                player.StandardInput.WriteLine(command);
            }
            player.StandardInput.WriteLine("quit");
            player.StandardInput.Close();
            string output = player.StandardOutput.ReadToEnd();
            if (!player.WaitForExit(120000))
            {
                player.Kill();
            }
            return output;
        }
    }

    /// <summary>
    /// The commands that register a new account, wait for the castle screen and accept the first
    /// quest that its start dialog offers.
    /// </summary>
    public static string[] Register(string name)
    {
        return new string[]
        {
            "waitfor btn_login",
            "click btn_create_account",
            "type email " + name + "@example.com",
            "type account " + name,
            "type password secret1",
            "type code 1234",
            "click btn_ok",
            "waitfor UI_MainMenu 1200",
            "waitfor btn_ok 600",
            "click UI_TaskStart/btn_ok",
            "wait 30",
        };
    }
}
