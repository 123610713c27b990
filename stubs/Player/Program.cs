// Stand-in for the Unity player: the command line (options, then one command a line from standard input).
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;

/// <summary>
/// Player [--web PORT | --web-url URL] [--data DIR] [--prefs FILE] [--login-window on|off]. Frames run while no command
/// waits; end of input quits.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        PlayerOptions options = new PlayerOptions();
        for (int i = 0; i + 1 < args.Length; i++)
        {
            switch (args[i])
            {
                case "--web":
                    options.WebUrl = PlayerOptions.WebUrlForPort(int.Parse(args[++i], CultureInfo.InvariantCulture));
                    break;
                case "--web-url":
                    options.WebUrl = args[++i];
                    break;
                case "--data":
                    options.DataPath = args[++i];
                    break;
                case "--prefs":
                    options.PrefsFile = args[++i];
                    break;
                case "--login-window":
                    options.LoginWindow = args[++i] != "off";
                    break;
            }
        }

        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        });
        reader.IsBackground = true;

        PlayerHost host = new PlayerHost();
        host.Start(options);
        reader.Start();
        while (!host.Stopped)
        {
            string line;
            if (lines.TryTake(out line))
            {
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }
                Console.Write(host.Run(line));
            }
            else if (lines.IsCompleted)
            {
                // Once input ends, this runs "quit" on each pass until host.Stopped turns true; a
                // Unity player reads no standard input and quits only when closed or through
                // Application.Quit.
                Console.Write(host.Run("quit"));
            }
            else
            {
                host.Idle();
            }
        }
        host.Stop();
        return 0;
    }
}
