// The start: makes the main camera's GameObject, adds the first MonoBehaviour to it (L0_Kernel
// unless another is named) and runs the engine stand-in's player loop until Application.Quit or
// the frame limit. The old scene scripts sit, as in their scenes, on an object with a GUITexture
// (the splash image), so the first object gets one. Usage:
//   dotnet run --project host -- [--frames N] [--input FILE|-] [--data DIR] [--start CLASS[,CLASS...]]
//                                [--realtime yes] [--show yes]
// --start names the scene's MonoBehaviours, the first scene's being
// PreSplash_script,RegistrationScreen_Registering (the registering screen drives the renewals);
// --realtime runs the frames at the clock's pace (for the server replies); --show prints what
// OnGUI draws whenever it changes.
using System;
using System.IO;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        int frames = int.MaxValue;
        string start = "L0_Kernel";
        bool realtime = false;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--frames": frames = int.Parse(args[i + 1]); break;
                case "--input": Input.LoadScript(args[i + 1] == "-" ? Console.In : File.OpenText(args[i + 1])); break;
                case "--data": Application.dataPath = Path.GetFullPath(args[i + 1]); break;
                case "--start": start = args[i + 1]; break;
                case "--realtime": realtime = args[i + 1] == "yes"; break;
                case "--show": GUI.echo = args[i + 1] == "yes"; break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        }
        System.Reflection.Assembly game = System.Reflection.Assembly.Load("Game");
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<GUITexture>();
        foreach (string name in start.Split(',')) cameraObject.AddComponent(game.GetType(name, true));
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        while (!Application.isQuitting && PlayerLoop.frameCount < frames)
        {
            PlayerLoop.RunFrame();
            if (realtime) System.Threading.Thread.Sleep(Math.Max(0, (int)(Time.time * 1000 - clock.ElapsedMilliseconds)));
        }
        PlayerLoop.Quit();
        Console.WriteLine("ended after " + PlayerLoop.frameCount + " frames" + (Application.isQuitting ? " (Application.Quit)" : "")
            + (Application.loadedLevelName != "" ? ", level " + Application.loadedLevelName + " loaded" : ""));
        return 0;
    }
}
