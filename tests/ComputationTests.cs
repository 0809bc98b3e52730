/*
 * Checks the computation helpers one at a time, with no scene running. It covers reaction and
 * end-phase detection on synthetic lean curves, top and bottom velocities, `Result` averaging and
 * its JSON, graduation steps and pixel colour blending. The last test converts plate input, using
 * the recording that `Host.LoadRecording` hands to the stub force plates.
 */
using System;
using System.Globalization;
using System.Linq;
using MCT;
using UnityEngine;
using Xunit;

public class ComputationTests
{
    [Fact]
    public void ReactionAndEndPhaseTimesAreFoundInBothDirections()
    {
        // Runs forward (+1) and backward (-1) leans; the reversed flag makes the computations look
        // for the opposite sign.
        foreach (var direction in new[] { 1f, -1f })
        {
            // 150 samples at 50 Hz (0 to 2.98 s), flat until 0.5 s. `Host.Lean` then shifts back
            // for its 0.25 s onset, so the lean itself starts at 0.75 s, inside the 0.70–0.80
            // window asserted below.
            var records = Enumerable.Range(0, 150).Select(i => i * 0.02f).Select(time => new Record<Vector2>
            {
                Time = time,
                Value = new Vector2(0, time < 0.5f ? 0 : direction * Host.Lean(time - 0.5f, 0.25f, 0.3f))
            }).ToList();
            bool reversed = direction < 0;

            float reactionTime = Computer.ComputeReactionTime_VelocityVariations(records, reversed);
            Assert.InRange(reactionTime, 0.70f, 0.80f);
            float endPhaseTime = Computer.ComputeEndPhaseTime(records, reactionTime, reversed);
            // The lean lasts 1 s from its onset, so the end phase must come at least 0.1 s after
            // the reaction and no later than 2.5 s.
            Assert.InRange(endPhaseTime, reactionTime + 0.1f, 2.5f);
            // Positive in both directions, backward included.
            Assert.True(Computer.ComputeLeanAngleYVelocity(records, reactionTime, endPhaseTime) > 0);
        }
    }

    [Fact]
    public void VelocitiesTopBottomStopAtTheEndPhaseAndAreZeroWithoutData()
    {
        var records = new[] { 0f, 0.1f, 0.2f }.Select(time => new Record<Vector2> { Time = time, Value = Vector2.one * time });

        // All three samples lie before the 1–2 s window, so both velocities are zero.
        Assert.Equal((0f, 0f), Computer.ComputeVelocitiesTopBottom(records, 1, 2));

        // 201 samples over 0–4 s: y rises at 0.01 per second to a peak at 1 s, falls back to 0 at
        // 2 s, then stays flat.
        var lean = Enumerable.Range(0, 201).Select(i => i * 0.02f).Select(time => new Record<Vector2>
        {
            Time = time,
            Value = new Vector2(0, time <= 1 ? 0.01f * time : time <= 2 ? 0.01f * (2 - time) : 0)
        });
        var (top, bottom) = Computer.ComputeVelocitiesTopBottom(lean, 0, 2);
        Assert.True(top > 0.05f);
        // The rise and the fall are mirror images, so top and bottom agree to two decimals.
        Assert.Equal(top, bottom, 2);
    }

    [Fact]
    public void ResultsAddDivideAndWriteJson()
    {
        // The second result mirrors the first foot for foot, and its `WeightSymmetry` stays 0. The
        // mean is therefore 0.2 s and strength 3 on each side, with symmetry (0.2 + 0) / 2 = 0.1.
        var first = new Result { FootResults = (new OneFootResult { ReactionTime = 0.1f, EndPhaseTime = 0.5f, ReactionStrength = 2 }, new OneFootResult { ReactionTime = 0.3f, ReactionStrength = 4 }), WeightSymmetry = 0.2f };
        var second = new Result { FootResults = (new OneFootResult { ReactionTime = 0.3f, EndPhaseTime = 0.7f, ReactionStrength = 4 }, new OneFootResult { ReactionTime = 0.1f, ReactionStrength = 2 }) };

        var mean = (first.EstimateVelocitiesFromFootResults() + second.EstimateVelocitiesFromFootResults()) / 2;

        Assert.Equal((0.2f, 0.2f, 3f, 3f, 0.1f, 6f), (mean.FootResults.Left.ReactionTime, mean.FootResults.Right.ReactionTime,
            mean.FootResults.Left.ReactionStrength, mean.FootResults.Right.ReactionStrength, mean.WeightSymmetry, mean.ReactionStrength));
        // (0.5 + 0.7) / 2 = 0.6, compared to 4 decimals to absorb float error.
        Assert.Equal(0.6f, mean.FootResults.Left.EndPhaseTime, 4);
        var original = CultureInfo.CurrentCulture;
        // A culture whose decimal separator is a comma; the expected JSON still uses dots.
        var culture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        culture.NumberFormat.NumberDecimalSeparator = ",";
        CultureInfo.CurrentCulture = culture;
        try
        {
            // The right foot's `EndPhaseTime` was never set, so it is written as 0.
            Assert.Equal("{ \"left\": { \"reaction_time\": 0.1, \"end_phase_time\": 0.5, \"reaction_strength\": 2 }, \"right\": { \"reaction_time\": 0.3, \"end_phase_time\": 0, \"reaction_strength\": 4 }, \"weight_symmetry\": 0.2 }", first.ToJson());
        }
        finally
        {
            // Restored in `finally` so that a failed assert does not leave the comma culture for
            // later tests.
            CultureInfo.CurrentCulture = original;
        }
        // The tuple is cast to `SideValues`, and `Map` applies the lambda to each side: (1, 2)
        // becomes (10, 20).
        var scaled = ((SideValues<float>)(1f, 2f)).Map(value => value * 10);
        Assert.Equal((10f, 20f), (scaled.Left, scaled.Right));
    }

    [Fact]
    public void GraduationsUseSimpleStepsAndRejectTooFewSteps()
    {
        // 0 to 10 in 6 graduations gives a step of 2; the flag lists them descending.
        Assert.Equal(new[] { 0f, 2, 4, 6, 8, 10 }, StepUtilities.GetGraduations(0, 10, 6));
        Assert.Equal(new[] { 10f, 8, 6, 4, 2, 0 }, StepUtilities.GetGraduations(0, 10, 6, true));
        var tenths = StepUtilities.GetGraduations(0, 1, 11);
        Assert.Equal((11, 1f), (tenths.Count, tenths.Last()));
        // 0.7 split into 5 gives the simple step 0.2; 0.7 / 0.2 = 3.5 rounds up to 4 steps,
        // reaching 0.8.
        var stepInfo = StepUtilities.GetSimpleStepInfo(0, 0.7f, 5);
        Assert.Equal((0.2f, 4f, 0.8f), (MathF.Round(stepInfo.simpleStep, 4), stepInfo.stepNumber, MathF.Round(stepInfo.maxStep, 4)));

        // Zero steps and a single graduation are both rejected.
        Assert.Throws<ArgumentOutOfRangeException>(() => StepUtilities.GetSimpleStepInfo(0, 1, 0));
        Assert.Throws<ArgumentOutOfRangeException>(() => StepUtilities.GetGraduations(0, 1, 1));
    }

    [Fact]
    public void PixelOperationsWhitenTransparency()
    {
        Assert.Equal(new Color32(255, 255, 255, 255), PixelOperation.ReplaceTransparentPixelByWhite(new Color32(10, 20, 30, 0)));
        Assert.Equal(new Color32(10, 20, 30, 40), PixelOperation.ReplaceTransparentPixelByWhite(new Color32(10, 20, 30, 40)));
        Assert.Equal(new Color32(1, 2, 3, 255), PixelOperation.RemoveTransparency(new Color32(1, 2, 3, 4)));
        // Alpha 51 is 0.2, so each channel blends toward white. r: 0 × 0.2 + 255 × 0.8 = 204; g:
        // 100 × 0.2 + 204 = 224. The ranges allow for rounding.
        var whitened = PixelOperation.WhitenTransparency(new Color32(0, 100, 255, 51));
        Assert.Equal(255, whitened.a);
        Assert.InRange(whitened.r, 203, 204);
        Assert.InRange(whitened.g, 223, 224);
    }

    [Fact]
    public void PlatformInputsConvertToDisplacementsAndLeanAngles()
    {
        // No platform move has happened yet, so playback sits on the first row: left COP (-0.2,
        // 0).
        Host.LoadRecording(Host.Recording());

        // The stub plate is 250 mm wide, so -0.2 of its 12.5 cm half-width is -2.5 cm.
        Assert.Equal((-2.5f, 0f), (PlatformInputHandler.GetDisplacements_cm().Left.x, PlatformInputHandler.GetDisplacements_cm().Left.y));
        var displacement = PlatformInputHandler.GetDisplacementFromCOP(new Vector2(1, -1));
        // COP (1, -1) maps to the half-sizes of the 250 × 450 mm plate, in cm, with the sign kept.
        Assert.Equal((12.5f, -22.5f), (displacement.x, displacement.y));
        // The displacement is half of 0.5527 × height, giving a ratio of 0.5, whose arcsine is
        // 30°.
        Assert.Equal(30f, PlatformInputHandler.GetLeanAngleX(170 * 0.5527f / 2, 170), 3);
        Assert.Equal(0f, PlatformInputHandler.GetLeanAngleY(-0.14f * 45, 170), 3);
    }
}
