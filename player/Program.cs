using System;
using System.Globalization;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Starts the game: registers the scenes, loads scene 0 and runs frames. Commands on standard input:
    /// screen, click PATH, type PATH TEXT, wait SECONDS, frames N, pause, resume, quit. Options: --platform NAME
    /// (e.g. Android), --permissions granted|denied, --frames N (run N frames and end, no input).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = -1;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--platform": StandInSettings.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]); break;
                    case "--permissions": StandInSettings.Permissions = args[i + 1]; break;
                    case "--frames": frames = int.Parse(args[i + 1]); break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            // The game's social backend, at the address the startup config names (127.0.0.1:8080), on the port
            // GAME_BACKEND_PORT sets (8080 by default).
            int code;
            using (new SocialBackend.SocialBackendServer(StandInSettings.BackendPort))
            {
                code = Run(frames);
            }
            // As the engine does at quit: the process ends, whatever threads the game left running (SerialTaskQueue's worker).
            Environment.Exit(code);
            return code;
        }

        static int Run(int frames)
        {
            Scenes.Register();
            EngineHost.Start(0);
            if (frames >= 0)
            {
                EngineHost.Run(frames);
                EngineHost.Quit();
                return 0;
            }
            EngineHost.Run(10);
            string line;
            while (!EngineHost.IsQuitting && (line = Console.ReadLine()) != null)
            {
                var parts = line.Trim().Split(new[] { ' ' }, 2);
                var arg = parts.Length > 1 ? parts[1].Trim() : "";
                switch (parts[0])
                {
                    case "": break;
                    case "screen": Console.WriteLine(EngineHost.DescribeScreen()); break;
                    case "click":
                        Console.WriteLine(EngineHost.Click(arg) ? "clicked " + arg : "nothing to click at " + arg);
                        EngineHost.Run(2);
                        break;
                    case "type":
                        var typed = arg.Split(new[] { ' ' }, 2);
                        Console.WriteLine(EngineHost.Type(typed[0], typed.Length > 1 ? typed[1] : "") ? "typed into " + typed[0] : "nothing to type into at " + typed[0]);
                        EngineHost.Run(2);
                        break;
                    case "wait": EngineHost.RunSeconds(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                    case "frames": EngineHost.Run(int.Parse(arg)); break;
                    case "pause": EngineHost.Pause(true); break;
                    case "resume": EngineHost.Pause(false); break;
                    case "quit": Settle(); EngineHost.Quit(); break;
                    default: Console.WriteLine("commands: screen, click PATH, type PATH TEXT, wait SECONDS, frames N, pause, resume, quit"); break;
                }
            }
            Settle();
            EngineHost.Quit();
            return 0;
        }

        // A paused app's process lives on in the device, so the game's pending writes (the save that SerialTaskQueue's
        // worker encrypts and writes, by way of a frame) finish before the process ends: frames run at the real pace
        // for a second first.
        static void Settle()
        {
            var end = DateTime.UtcNow.AddSeconds(1);
            while (!EngineHost.IsQuitting && DateTime.UtcNow < end)
            {
                EngineHost.Step();
                System.Threading.Thread.Sleep((int)(StandInSettings.FrameStep * 1000));
            }
        }
    }
}
