using System;
using System.Globalization;
using UnityEngine;

// Starts the game at its launch scene, as Unity would, and runs it for some seconds of game time
// (the first argument; the default reaches the home page), printing what the stand-ins report.
public static class Program
{
    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 6f;
        EngineHost.OnReport = line => Console.WriteLine(Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s  " + line);
        EngineHost.NewWorld("LaunchPage");
        Console.WriteLine("0.00s  scene: LaunchPage");
        new GameObject("LaunchManager").AddComponent<LaunchManager>();
        EngineHost.Step(seconds);
        foreach (var error in EngineHost.Errors) Console.WriteLine("error: " + error);
        Console.WriteLine("active scene: " + EngineHost.ActiveScene);
        return EngineHost.Errors.Count == 0 ? 0 : 1;
    }
}
