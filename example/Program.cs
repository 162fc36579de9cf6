using System;
using UnityEngine;

/// <summary>
/// Plays the game as a keyboard player would: a key press to start, the gas held. Runs the frame
/// loop for the frames in the argument (default: 30 s of game time) and prints once a second of
/// real (unscaled) time what the screen shows.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : (int)(30 / Host.frameTime);
        GameScene.Build();
        Host.axes["Vertical"] = 1;
        float nextPrint = 0;
        for (int frame = 1; frame <= frames; frame++)
        {
            Host.anyKeyDown = frame == 1;
            Host.Step();
            if (Time.realtimeSinceStartup + 1E-4f < nextPrint) continue;
            nextPrint += 1;
            Console.WriteLine("[screen " + Time.realtimeSinceStartup.ToString("0.0") + " s] " + string.Join(" | ", Host.Shown()));
        }
    }
}
