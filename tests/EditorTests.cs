/*
 * Runs the whole application through `Host` and checks the reaction-time editor and the ways of
 * quitting. Results are read from the lines `Player.PrintScreen` prints, where a table row begins
 * "left ms | right ms". The auto-correction test fills trial results and editor records directly
 * instead of playing a recording.
 */
using System.Collections.Generic;
using System.Linq;
using MCT;
using UnityEngine;
using Xunit;

public class EditorAndQuitTests
{
    [Fact]
    public void EditorAutoCorrectsThenSavesInvalidatesAndRestoresAReactionTime()
    {
        // The later right onset shows as 260 ms, against 160 ms for the left foot.
        Host.Launch(Host.Recording(rightOnset: 0.30f));
        Host.RunFirstTrial();
        Assert.Contains("\"160 ms | 260 ms", Host.Line("Canvas/Results/Table/Row0"));

        Host.Click("OpenEditor");
        Host.Wait(0.1f);
        // Opening the editor alone rewrites the right foot to 160 ms, the left foot's value.
        Assert.Contains("\"160 ms | 160 ms", Host.Line("Canvas/Results/Table/Row0"));
        Host.Click("RT_c0_t0_R");
        // Selects the right foot of condition 0, trial 0, then clicks 252 px into the plot, where
        // a value of about 200 ms is expected.
        Player.MouseClick(ExerciseScene.PlotArea.x + 252, 500);
        Host.Wait(0.1f);
        var chosen = Host.Line("ReactionTimeEditor/PopUp/ReactionTimeValue").Split('"')[1];
        Assert.InRange(int.Parse(chosen.Split(' ')[0]), 190, 210);

        Host.Click("Save");
        // Save puts the picked value in the table.
        Assert.Contains($"\"160 ms | {chosen}", Host.Line("Canvas/Results/Table/Row0"));
        Host.Click("Invalidate");
        Assert.Contains("\"160 ms | 0 ms", Host.Line("Canvas/Results/Table/Row0"));
        Host.Click("Restore");
        // Restore brings back the measured 260 ms, not the saved value.
        Assert.Contains("\"160 ms | 260 ms", Host.Line("Canvas/Results/Table/Row0"));
    }

    [Fact]
    public void AutoCorrectionKeepsTheValidFootAndMovesTheOther()
    {
        Host.Launch();
        Host.Wait(0.1f);
        // Velocities rising from the translation onset (0.5 s of recording), above them before.
        var velocities = Enumerable.Range(0, 100).Select(i => i * 0.02f)
            .Select(time => new ReactionTimeEditor.ConditionRecord.Record { time = time, value = time < 0.5f ? 100 : (time - 0.5f) * 1000 }).ToList();
        // Each trial has one foot at 0.15 s and the other 0.15 s later, swapped between the two
        // trials.
        EndTrial(0, 0.30f, 0.15f, velocities);
        EndTrial(1, 0.15f, 0.30f, velocities);

        ReactionTimeEditor.Instance.OpenCanvas();
        Host.Wait(0.02f);
        // In each trial the 150 ms foot is kept and the 300 ms foot is moved to 160 ms.
        Assert.Equal(new[] { "160", "150", "150", "160" }, new[] { "c0_t0_L", "c0_t0_R", "c0_t1_L", "c0_t1_R" }
            .Select(label => Host.Line($"ReactionTimeEditor/RT_{label}/Value").Split('"')[1]));
        // Each foot shows the mean of both trials: (160 + 150) / 2 = 155.
        Assert.Contains("\"155 ms | 155 ms", Host.Line("Canvas/Results/Table/Row0"));
    }

    static void EndTrial(int trial, float left, float right, List<ReactionTimeEditor.ConditionRecord.Record> velocities)
    {
        Variables.Instance.SetTrialResult(0, trial, Trial(left, right));
        // `ToList` gives each call its own copy of the velocities.
        ReactionTimeEditor.Instance.ConditionEnded(0, trial, false, 0, left, velocities.ToList(), new List<System.Tuple<float, float>>());
        ReactionTimeEditor.Instance.ConditionEnded(0, trial, true, 0, right, velocities.ToList(), new List<System.Tuple<float, float>>());
    }

    static Result Trial(float left, float right) =>
        new Result { FootResults = (new OneFootResult { ReactionTime = left }, new OneFootResult { ReactionTime = right }) };

    [Theory]
    [InlineData("Escape")]
    [InlineData("QuitApplication")]
    [InlineData("Quit")]
    public void QuittingStopsTheExerciseAndSendsTheCompositeLatency(string way)
    {
        Host.Launch(Host.Recording());
        if (way == "Quit")
            Host.RunFirstTrial();
        else
            Host.Wait(0.1f);
        Variables.Instance.SetTrialResult(1, 0, Trial(0.10f, 0.20f));
        Variables.Instance.SetTrialResult(4, 2, Trial(0.12f, 0.90f));
        // The 0.90 s right reaction is removed, so the composite latency is (0.10 + 0.20 + 0.12) /
        // 3 = 0.14.
        Variables.Instance.RemoveReactionTime(4, 2, true);

        if (way == "Escape")
        {
            Player.PressKey(KeyCode.Escape);
            // One frame lets the key press be handled.
            Player.RunFrame(0.02f);
        }
        else
            Host.Click(way);

        Assert.False(Player.IsRunning);
        Assert.Equal(0.14f, Variables.Instance.CompositeLatency, 4);
        foreach (var message in new[] { "StateMachineRunner disabled", "[PatientManager] all parameters sent", "Composite latency: 0.14", "[PatientManager] all results sent" })
            Assert.Contains(message, Host.Log.ToString());
    }
}
