/*
 * Drives whole protocol runs through `Host` and reads the result from the printed screen and the
 * log. It covers the validation popup, Redo, Validate, Interrupt, the Space key, waiting for the
 * force plates, age and height norms, and the live view. A recording with no response gives zero
 * results. The last test builds `ConditionChoice` states by hand on the runner's `SharedData`,
 * fetched by reflection, to walk all 18 trials.
 */
using System.Linq;
using System.Text.RegularExpressions;
using MCT;
using MCT.Database;
using MCT.StateMachine;
using UnityEngine;
using Xunit;

public class ProtocolTests
{
    [Fact]
    public void ATrialRunsToValidationAndShowsItsResult()
    {
        Host.Launch(Host.Recording());
        Host.RunFirstTrial();

        Assert.Contains("\"Next: backward 0.7° in 0.25s, trial 2\"", Host.Line("Canvas/ValidationPopup/NextTrial"));
        // Row format is "left ms | right ms | velocity °/s | symmetry". The symmetry 0.14 matches
        // (40 − 30) / 70 for the default weights.
        var row = Regex.Match(Host.Line("Canvas/Results/Table/Row0"), "\"(\\d+) ms \\| (\\d+) ms \\| ([\\d.]+) °/s \\| 0.14\"");
        Assert.True(row.Success, Host.Line("Canvas/Results/Table/Row0"));
        Assert.InRange(int.Parse(row.Groups[1].Value), 100, 200);
        Assert.InRange(int.Parse(row.Groups[2].Value), 100, 200);
        Assert.True(float.Parse(row.Groups[3].Value) > 0);
        // 0.57 matches the right plate's share, 40 of 70 kg.
        Assert.Contains("anchors (0.57, 0.50)-(0.57, 0.50)", Host.Line("Canvas/Results/WeightSymmetry0/Marker"));
        Assert.Contains("anchors (0.00, 0.00)-(0.80, 1.00)", Host.Line("Canvas/Conditions/Condition0/Progress/Fill"));
    }

    [Fact]
    public void RedoRepeatsTheTrialAndValidateGoesOn()
    {
        Host.Launch(Host.Recording());
        Host.RunFirstTrial();

        Host.Click("Redo");
        Host.Wait(6);
        // Redo logs trial 0 of condition 0 a second time instead of moving on.
        Assert.Equal(2, Regex.Matches(Host.Log.ToString(), @"condition 0, trial 0: backward").Count);
        Host.Click("Validate");
        Host.Wait(6);
        Assert.Contains("[ConditionChoice] condition 0, trial 1", Host.Log.ToString());
        // After Validate ran trial 1, the popup announces trial 3.
        Assert.Contains("\"Next: backward 0.7° in 0.25s, trial 3\"", Host.Line("Canvas/ValidationPopup/NextTrial"));
    }

    [Fact]
    public void AnInterruptedTrialIsRedoneAtTheNextStart()
    {
        Host.Launch(Host.Recording());
        Host.Wait(0.1f);
        Host.Click("Start");
        // Interrupts 2 s in, before the trial would end.
        Host.Wait(2);
        Host.Click("Interrupt");
        Host.Wait(0.1f);

        Assert.NotNull(Host.Line("Canvas/Start"));
        Assert.Null(Host.Line("Canvas/Interrupt"));
        Host.Click("Start");
        Host.Wait(6);
        // The interrupted trial 0 is logged again when restarted, and the popup then announces
        // trial 2.
        Assert.Equal(2, Regex.Matches(Host.Log.ToString(), @"condition 0, trial 0: backward").Count);
        Assert.Contains("trial 2\"", Host.Line("Canvas/ValidationPopup/NextTrial"));
    }

    [Fact]
    public void SpaceKeyPressesTheStartButton()
    {
        Host.Launch(Host.Recording());
        Player.PressKey(KeyCode.Space);
        Host.Wait(0.1f);

        // Space starts the protocol just as clicking Start does.
        Assert.Contains("[ConditionChoice] condition 0, trial 0", Host.Log.ToString());
    }

    [Fact]
    public void TheProtocolWaitsForTheForcePlates()
    {
        Host.Launch();
        // With no recording the plates report Disconnected, so no condition is chosen even after
        // Start and 6 s.
        Host.RunFirstTrial();
        Assert.DoesNotContain("[ConditionChoice]", Host.Log.ToString());

        Host.LoadRecording(Host.Recording());
        Host.Wait(0.1f);
        // Loading a recording is enough; no second click on Start is needed.
        Assert.Contains("[ConditionChoice] condition 0, trial 0", Host.Log.ToString());
    }

    [Fact]
    public void NormsFollowTheAgeRangeAndTheTranslationThePatientHeight()
    {
        Host.Launch(Host.Recording());
        Variables.Instance.AgeRange = AgeRange.From70To79;
        Variables.Instance.PatientHeight = 150;
        Host.RunFirstTrial();

        Assert.Contains("\"0.16\"", Host.Line("Canvas/Results/ReactionTimeLeftNorm/Bar0/Value"));
        Assert.Contains("\"4.8\"", Host.Line("Canvas/Results/VelocityTopNorm/Bar2/Value"));
        Assert.Contains("anchors (0.35, 0.00)-(0.65, 1.00)", Host.Line("Canvas/Results/WeightSymmetry0/NormRange"));
        // 150 cm x 0.5527 x sin(0.7°)
        Assert.Contains("[MotionVR+] surge to 0.0101 m", Host.Log.ToString());
    }

    [Fact]
    public void LiveViewFollowsThePlatesAndTheTrialDrawsItsPaths()
    {
        Host.Launch(Host.Recording());
        Host.Wait(0.1f);
        // Left x of -0.2 puts the marker at 0.5 − 0.2 / 2 = 0.40; right x of 0.2 gives 0.60; y
        // near 0 gives 0.50.
        Assert.Contains("anchors (0.40, 0.50)-(0.40, 0.50)", Host.Line("Canvas/Plates/PlateLeft/COPLeft"));
        Assert.Contains("anchors (0.60, 0.50)-(0.60, 0.50)", Host.Line("Canvas/Plates/PlateRight/COPRight"));
        Assert.Contains("text \"0.14\"", Host.Line("Canvas/Plates/SymmetryIndicator/Value"));

        Host.Click("Start");
        Host.Wait(6);
        // The path has a three-digit number of points and ends back at rest, at (0.40, 0.50).
        Assert.Matches("points \\d{3} last \\(0.40, 0.50\\)", Host.Line("Canvas/Conditions/Condition0/PathLeft"));
    }

    [Fact]
    public void TooLittleWeightForAPersonCentresTheLiveView()
    {
        // 4 + 6 = 10 kg is below the stub's 20 kg minimum for a person, so the markers are centred
        // and the symmetry reads 0.00.
        Host.Launch(Host.Recording(leftWeight: 4, rightWeight: 6));
        Host.Wait(0.1f);

        Assert.Contains("anchors (0.50, 0.50)-(0.50, 0.50)", Host.Line("Canvas/Plates/PlateLeft/COPLeft"));
        Assert.Contains("text \"0.00\"", Host.Line("Canvas/Plates/SymmetryIndicator/Value"));
    }

    [Fact]
    public void AFootWithoutResponseGetsAZeroResult()
    {
        // A zero amplitude gives no lean, so each foot logs a failed analysis and gets zeros; the
        // symmetry still comes from the weights.
        Host.Launch(Host.Recording(amplitude: 0));
        Host.RunFirstTrial();

        Assert.Contains("[Error] [PatientStabilization] left foot analysis failed", Host.Log.ToString());
        Assert.Contains("\"0 ms | 0 ms | 0.00 °/s | 0.14\"", Host.Line("Canvas/Results/Table/Row0"));
    }

    [Fact]
    public void ConditionChoiceGoesThroughTheTrialsRedoesAndEnds()
    {
        Host.Launch();
        Host.Wait(0.1f);
        var sharedData = Host.SharedData();
        // 18 choices: 6 conditions of 3 trials each, and every one is expected to lead to
        // `InitTranslation`.
        var chosen = Enumerable.Range(0, 18).Select(i =>
        {
            Assert.IsType<InitTranslation>(Choose(sharedData));
            return (sharedData.CurrentConditionIndex.Value, sharedData.CurrentTrialIndex, sharedData.GetNextTranslationInfo());
        }).ToList();

        // Step i is condition i / 3 and trial i % 3. The next translation is that of the following
        // trial's condition, and null after step 17, the last trial.
        Assert.Equal(Enumerable.Range(0, 18).Select(i => (i / 3, i % 3, i < 17 ? TranslationInfo.Conditions[(i + 1) / 3] : null)), chosen);
        Assert.True(sharedData.ConditionIsForward);
        // A redo keeps condition 5, trial 2, and clears the flag.
        sharedData.RedoTrial = true;
        Assert.IsType<InitTranslation>(Choose(sharedData));
        Assert.Equal((5, 2, false), (sharedData.CurrentConditionIndex.Value, sharedData.CurrentTrialIndex, sharedData.RedoTrial));
        // After the last trial the choice goes back to `ConditionChoice` and logs the end of the
        // test.
        Assert.IsType<ConditionChoice>(Choose(sharedData));
        Assert.Contains("The test is over.", Host.Log.ToString());
    }

    /// <summary>
    /// Each call builds a fresh `ConditionChoice` on the same `SharedData`, which carries progress
    /// between calls, and returns the state that `Process` picks after `Enter`.
    /// </summary>
    static StateBehaviour.State Choose(SharedData sharedData)
    {
        var conditionChoice = new ConditionChoice(sharedData);
        conditionChoice.Enter();
        return conditionChoice.Process();
    }
}
