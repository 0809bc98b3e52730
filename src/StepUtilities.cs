/*
 * Computes readable axis steps and graduation values. GetPrecision finds the power of ten at or
 * below a magnitude, GetSimpleStepInfo divides a range by a maximum step count and snaps the step
 * up to 1, 2, 5 or 10 times that precision, and GetGraduations walks that step from min or max
 * while staying inside the range.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class StepUtilities
{
    public struct StepInfo
    {
        public float simpleStep;
        public float stepNumber;
        public float maxStep;
    }

    /// <summary>
    /// Largest power of ten not above number, for number ≥ 1: 350 gives 100, and 100 gives 100.
    /// </summary>
    private static float GetPrecisionHigher(float number)
    {
        float result = 1f;
        while (result <= number)
        {
            result *= 10f;
        }
        return result / 10f;
    }

    /// <summary>
    /// Same for numbers below 1: 0.035 gives 0.01.
    /// </summary>
    private static float GetPrecisionLower(float number)
    {
        float result = 1f;
        while (result > number)
        {
            result /= 10f;
        }
        return result;
    }

    public static float GetPrecision(float number)
    {
        float absNumber = Mathf.Abs(number);
        if (absNumber == 0)
            return 1.0f;
        else if (absNumber < 1)
            return GetPrecisionLower(absNumber);
        else
            return GetPrecisionHigher(absNumber);
    }

    public static float FloorToPrecision(float number, float precision)
    {
        return Mathf.Floor(number / precision) * precision;
    }

    public static float CeilToPrecision(float number, float precision)
    {
        return Mathf.Ceil(number / precision) * precision;
    }

    public static float RoundToPrecision(float number, float precision)
    {
        return Mathf.Round(number / precision) * precision;
    }


    public static StepInfo GetSimpleStepInfo(float min, float max, float maxStepNb)
    {
        if (maxStepNb <= 0)
            throw new System.ArgumentOutOfRangeException("Utilities::GetSimpleStepInfo::maxStepNb should be greater than 0.");

        float dif = max - min;
        float step = dif / maxStepNb;
        float precision = GetPrecision(step);
        float simpleStep = CeilToPrecision(step, precision);

        // Example: range 0–73 over 5 steps gives step 14.6, precision 10, ceiling 20, multiplier
        // 2, so step 20, 4 steps and maxStep 80. If no multiplier fits, FirstOrDefault gives 0 and
        // 10 is used.
        float mult = new float[] { 1, 2, 5, 10 }.FirstOrDefault(mult => simpleStep < (mult * precision) || Mathf.Approximately(simpleStep, mult * precision));
        if (mult == 0)
            mult = 10;
        simpleStep = mult * precision;

        float realStepNb = Mathf.Ceil(dif / simpleStep);
        float realMax = min + (realStepNb * simpleStep);

        return new StepInfo()
        {
            simpleStep = simpleStep,
            stepNumber = realStepNb,
            maxStep = realMax,
        };
    }

    public static List<float> GetGraduations(float min, float max, float maxGraduationNb, bool startPointIsMax = false)
    {
        if (maxGraduationNb <= 1)
            throw new System.ArgumentOutOfRangeException("Utilities::GetGraduations::maxGraduationNb should be greater than 1.");

        // Graduations are one more than steps, hence maxGraduationNb − 1 steps.
        var stepInfo = GetSimpleStepInfo(min, max, maxGraduationNb - 1f);
        var result = new List<float>();

        float firstGraduation = startPointIsMax ? max : min;
        float currentGraduation = firstGraduation;
        float step = startPointIsMax ? -stepInfo.simpleStep : stepInfo.simpleStep;
        // Stops after stepNumber + 1 values or on leaving [min, max]: 0–73 with 6 graduations
        // yields 0, 20, 40, 60, and from max yields 73, 53, 33, 13.
        for(int i = 0; i < stepInfo.stepNumber + 1f && min <= currentGraduation && currentGraduation <= max; i++)
        {
            result.Add(currentGraduation);
            currentGraduation = firstGraduation + (i + 1) * step;
        }

        return result;
    }
}
