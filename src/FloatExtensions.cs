/*
 * Converts float lengths between meters and centimeters by multiplying or dividing by 100.
 */
using UnityEngine;

public static class FloatExtensions
{
    public static float FromMetersToCentimeters(this float num)
    {
        // For example, 1.5 meters becomes 150 centimeters.
        return num * 100;
    }

    public static float FromCentimetersToMeters(this float num)
    {
        return num / 100;
    }
}
