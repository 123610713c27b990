using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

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
        using (Process player = Start(options))
        {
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

    private static Process Start(string[] options)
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

        Process player = Process.Start(start);
        player.ErrorDataReceived += (s, e) => { };
        player.BeginErrorReadLine();
        return player;
    }

    /// <summary>
    /// Runs two players at once against the one server: the steps go to the first player, the
    /// second, the first... in turn, and a step's commands have all run before the next step is
    /// typed. Returns what each player printed.
    /// </summary>
    public static string[] RunTwo(params string[][] steps)
    {
        Process[] players = { Start(new string[0]), Start(new string[0]) };
        StringBuilder[] outputs = { new StringBuilder(), new StringBuilder() };
        int[] typed = new int[2];
        int[] echoed = new int[2];
        for (int n = 0; n < 2; n++)
        {
            int i = n;
            players[i].OutputDataReceived += (s, e) =>
            {
                lock (outputs[i])
                {
                    outputs[i].AppendLine(e.Data);
                    echoed[i] += e.Data != null && e.Data.StartsWith("> ") ? 1 : 0;
                }
            };
            players[i].BeginOutputReadLine();
        }
        for (int step = 0; step < steps.Length; step++)
        {
            int i = step % 2;
            // The echo of the last line, "wait 1", shows that the step's commands have run.
            foreach (string command in steps[step].Append("wait 1"))
            {
                players[i].StandardInput.WriteLine(command);
                typed[i]++;
            }
            while (!players[i].HasExited && Volatile.Read(ref echoed[i]) < typed[i])
            {
                Thread.Sleep(50);
            }
        }
        foreach (Process player in players)
        {
            player.StandardInput.WriteLine("quit");
            player.StandardInput.Close();
            if (!player.WaitForExit(120000))
            {
                player.Kill();
            }
            player.WaitForExit();
            player.Dispose();
        }
        return new[] { outputs[0].ToString(), outputs[1].ToString() };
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
