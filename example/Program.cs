// Plays the host of the exercise: builds the scene, then reads commands from standard input, one a line.
using System;
using System.Globalization;
using MCT;
using UnityEngine;
using Virtualis.Device.Platform.Internal;

public static class Program
{
    /// <summary>
    /// Seconds that each simulated frame advances; "wait", "key", "mouse" and "click" all step the
    /// scene by this amount.
    /// </summary>
    const float FrameTime = 0.02f;

    public static void Main()
    {
        Player.Launch(ExerciseScene.Build);
        string line;
        // The loop ends when the player stops running or standard input reaches its end, where
        // ReadLine returns null.
        while (Player.IsRunning && (line = Console.ReadLine()) != null)
        {
            // The line splits at its first space only, so the command word and the rest stay
            // apart: "mouse 10 20" gives the argument "10 20", which the mouse case splits again.
            var words = line.Trim().Split(' ', 2);
            var argument = words.Length > 1 ? words[1].Trim() : "";
            // Blank lines and lines starting with # are skipped without being echoed.
            if (words[0] == "" || words[0].StartsWith("#"))
                continue;
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "plate":
                    StaticVR_Manager.Load(argument);
                    break;
                case "height":
                    // InvariantCulture makes "1.75" parse with a dot whatever the machine's
                    // locale.
                    Variables.Instance.PatientHeight = float.Parse(argument, CultureInfo.InvariantCulture);
                    break;
                case "age":
                    Variables.Instance.AgeRange = Enum.Parse<AgeRange>(argument);
                    break;
                case "wait":
                    // The delay is turned into whole frames of FrameTime, so "wait 1" runs
                    // Math.Round(1 / 0.02) = 50 frames and "wait 0.03" runs 2.
                    int frames = (int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) / FrameTime);
                    // Checks IsRunning on each frame, so a long wait stops early once the player
                    // stops.
                    for (int i = 0; i < frames && Player.IsRunning; i++)
                        Player.RunFrame(FrameTime);
                    break;
                case "click":
                    // Buttons can be clicked once the first frame is drawn.
                    if (Time.timeSinceLevelLoad == 0)
                        Player.RunFrame(FrameTime);
                    if (!Player.Click(argument))
                        Console.WriteLine($"no active, interactable button named {argument}");
                    break;
                case "key":
                    // One frame runs after the press, so its effect happens before the next
                    // command is read.
                    Player.PressKey(Enum.Parse<KeyCode>(argument));
                    Player.RunFrame(FrameTime);
                    break;
                case "mouse":
                    var position = argument.Split(' ');
                    // The two coordinates must be separated by a single space.
                    Player.MouseClick(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture));
                    Player.RunFrame(FrameTime);
                    break;
                case "show":
                    // Prints without running a frame, so the output shows the state left by the
                    // previous commands.
                    Player.PrintScreen(Console.Out);
                    break;
                default:
                    // An unknown word is reported and the loop reads on.
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
    }
}
