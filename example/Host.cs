// The host's side of the engine: starts a scene and runs the commands of standard input.
using System;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Starts the program afresh on the scene, as Unity would.
    /// </summary>
    public static void Start(string scene)
    {
        Engine.Reset(Scenes.Width, Scenes.Height);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Scenes.Register();
        Engine.LoadScene(scene);
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// One command: frames N, click X Y, drag X1 Y1 X2 Y2 [STEPS], key NAME, net on|off, show,
    /// close-next-video. X and Y are screen pixels from the bottom left.
    /// </summary>
    public static void Run(string command)
    {
        string[] w = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float F(int i) => float.Parse(w[i], System.Globalization.CultureInfo.InvariantCulture);
        switch (w.Length == 0 ? "" : w[0])
        {
            case "":
                break;
            case "frames":
                Frames(int.Parse(w[1]));
                break;
            case "click":
                Engine.SetPointer(new Vector2(F(1), F(2)), true);
                Engine.Frame();
                Engine.SetPointer(new Vector2(F(1), F(2)), false);
                Engine.Frame();
                break;
            case "drag":
                int steps = w.Length > 5 ? int.Parse(w[5]) : 10;
                Engine.SetPointer(new Vector2(F(1), F(2)), true);
                Engine.Frame();
                for (int i = 1; i <= steps; i++)
                {
                    Engine.SetPointer(new Vector2(F(1) + (F(3) - F(1)) * i / steps, F(2) + (F(4) - F(2)) * i / steps), true);
                    Engine.Frame();
                }
                Engine.SetPointer(new Vector2(F(3), F(4)), false);
                Engine.Frame();
                break;
            case "key":
                Engine.PressKey(Enum.Parse<KeyCode>(w[1]));
                Engine.Frame();
                break;
            case "net":
                Application.internetReachability = w[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                break;
            case "show":
                Console.Write(Engine.Dump());
                break;
            case "close-next-video":
                AdinCubeUser.ClosesNextVideoEarly = true;
                break;
            default:
                Console.WriteLine($"unknown command: {command}");
                break;
        }
    }
}
