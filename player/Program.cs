// The player's console: `dotnet run --project player [-- --build all|ww|bb|mm] [--scene NAME]`, then
// one command a line on standard input until `quit` or the end of the input. `--scene` starts at a
// scene of the build's list that no scene loads by name (Builds.Starts) instead of its first.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string build = "all";
        string scene = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--build" && i + 1 < args.Length)
            {
                build = args[++i];
            }
            else if (args[i] == "--scene" && i + 1 < args.Length)
            {
                scene = args[++i];
            }
        }
        Player player;
        try
        {
            player = new Player(build, scene);
        }
        catch (ArgumentException e)
        {
            Console.Error.WriteLine(e.Message);
            return 2;
        }
        Write(player.Startup);
        bool echo = Console.IsInputRedirected;
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
            {
                continue;
            }
            if (echo)
            {
                Console.WriteLine("> " + line.Trim());
            }
            Write(player.Command(line));
            if (line.Trim() == "quit" || EngineHost.QuitRequested)
            {
                break;
            }
        }
        return 0;
    }

    private static void Write(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            Console.WriteLine(text);
        }
    }
}
