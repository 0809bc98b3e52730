// Plays the host as the example does: the exercise scene, a force-plate recording written by the test, frames.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using MCT.StateMachine;
using UnityEngine;
using Virtualis.Device.Platform.Internal;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Host
{
    public static StringWriter Log;

    /// <summary>Starts the application afresh, with the recording on the plates when one is given.</summary>
    public static void Launch(string recording = null)
    {
        Log = new StringWriter();
        Console.SetOut(Log);
        Player.Launch(ExerciseScene.Build);
        if (recording != null)
            LoadRecording(recording);
    }

    public static void LoadRecording(string recording)
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, recording);
        StaticVR_Manager.Load(path);
        File.Delete(path);
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / 0.02f); i++)
            Player.RunFrame(0.02f);
    }

    public static void Click(string button) => Assert.True(Player.Click(button), "no active button " + button);

    /// <summary>Starts the protocol and runs its first trial to the validation popup.</summary>
    public static void RunFirstTrial()
    {
        Wait(0.1f);
        Click("Start");
        Wait(6);
    }

    public static string Screen()
    {
        var screen = new StringWriter();
        Player.PrintScreen(screen);
        return screen.ToString();
    }

    /// <returns>The line that <see cref="Player.PrintScreen"/> prints for the active object at that path, else null.</returns>
    public static string Line(string path) => Screen().Split('\n').FirstOrDefault(line => line.StartsWith(path + " ") || line.TrimEnd() == path);

    public static SharedData SharedData() => (SharedData)typeof(StateMachineRunner)
        .GetField("_sharedData", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
        .GetValue(Player.Objects.Select(o => o.GetComponent<StateMachineRunner>()).First(r => r != null));

    /// <summary>
    /// A 3 s recording at 50 Hz from the translation: each foot shifts back slightly, then leans forward
    /// by <paramref name="amplitude"/> from its onset (s) and back over 1 s.
    /// </summary>
    public static string Recording(float leftOnset = 0.15f, float rightOnset = 0.16f, float amplitude = 0.3f, float leftWeight = 30, float rightWeight = 40)
    {
        var csv = new StringBuilder("time,left_x,left_y,right_x,right_y,left_weight,right_weight\n");
        for (int i = 0; i <= 150; i++)
        {
            float time = i / 50f;
            csv.AppendLine(string.Join(",", new[] { time, -0.2f, Lean(time, leftOnset, amplitude), 0.2f, Lean(time, rightOnset, amplitude), leftWeight, rightWeight }
                .Select(value => value.ToString(CultureInfo.InvariantCulture))));
        }
        return csv.ToString();
    }

    public static float Lean(float time, float onset, float amplitude)
    {
        float shift = amplitude / 30;
        if (time < onset)
            return -shift * (1 - MathF.Cos(MathF.PI * time / onset)) / 2;
        float lean = time < onset + 1 ? amplitude * MathF.Pow(MathF.Sin(MathF.PI * (time - onset)), 2) : 0;
        return lean - shift * (1 + MathF.Cos(MathF.PI * Math.Min(1, (time - onset) / 0.1f))) / 2;
    }
}
