// The start: makes the main camera's GameObject, adds the first MonoBehaviour to it (L0_Kernel
// unless another is named) and runs the engine stand-in's player loop until Application.Quit or
// the frame limit. Usage:
//   dotnet run --project host -- [--frames N] [--input FILE|-] [--data DIR] [--start CLASS]
using System;
using System.IO;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        int frames = int.MaxValue;
        string start = "L0_Kernel";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--frames": frames = int.Parse(args[i + 1]); break;
                case "--input": Input.LoadScript(args[i + 1] == "-" ? Console.In : File.OpenText(args[i + 1])); break;
                case "--data": Application.dataPath = Path.GetFullPath(args[i + 1]); break;
                case "--start": start = args[i + 1]; break;
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        }
        Type first = System.Reflection.Assembly.Load("Game").GetType(start, true);
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent(first);
        while (!Application.isQuitting && PlayerLoop.frameCount < frames) PlayerLoop.RunFrame();
        PlayerLoop.Quit();
        Console.WriteLine("ended after " + PlayerLoop.frameCount + " frames" + (Application.isQuitting ? " (Application.Quit)" : ""));
        return 0;
    }
}
