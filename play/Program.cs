using System;
using System.Globalization;
using UnityEngine;

// Starts the game at its launch scene, as Unity would, and runs it for some seconds of game time
// (the first argument; the default reaches the home page), printing what the stand-ins report.
public static class Program
{
    static Loading s_shown;

    static void Print(string line)
    {
        Console.WriteLine(Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s  " + line);
    }

    // A new loading screen is printed when it appears.
    static void NoteLoading()
    {
        if (Loading.current != null && Loading.current != s_shown)
        {
            s_shown = Loading.current;
            Print("loading: " + (s_shown.nextScene ?? "(no next scene)"));
        }
    }

    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 6f;
        EngineHost.OnReport = line => { NoteLoading(); Print(line); };
        EngineHost.NewWorld("LaunchPage");
        Print("scene: LaunchPage");
        new GameObject("GlobalManager").AddComponent<GlobalManager>();
        new GameObject("LaunchManager").AddComponent<LaunchManager>();
        for (float t = 0; t < seconds; t += EngineHost.FrameTime)
        {
            EngineHost.Frames(1);
            NoteLoading();
        }
        foreach (var error in EngineHost.Errors) Console.WriteLine("error: " + error);
        Console.WriteLine("active scene: " + EngineHost.ActiveScene);
        return EngineHost.Errors.Count == 0 ? 0 : 1;
    }
}
