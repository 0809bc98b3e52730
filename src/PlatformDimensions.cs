/*
 * Exposes platform geometry as static values: the sensor-centre spacing read from project settings
 * for the current force plate device, the sensor area, a height, and corner positions in a unit
 * square.
 */
using Virtualis;
using Virtualis.Device.Platform;
using Virtualis.PatientManager.Core;
using Virtualis.PatientManager.Settings;
using Virtualis.Tools;
using Virtualis.Tools.PackageData;
using UnityEngine;

public static class PlatformDimensions
{
    /// <summary>
    /// Evaluated on every access; any device other than MotionVR or StaticVR_3_4 reads the StaticVR
    /// settings, and each result is platformSize divided by 10.
    /// </summary>
    public static Vector2 singleSensorsCenters => DeviceSettings.GetForcePlateDevice() switch
    {
        ForcePlateDevice.StaticVR => ((StaticVRSetting)Projects.GetProject().packageData.staticVR_staticVRSettings).platformSize / 10,
        ForcePlateDevice.MotionVR => ((StaticVRSetting)Projects.GetProject().packageData.staticVR_motionVRSettings).platformSize / 10,
        ForcePlateDevice.StaticVR_3_4 => ((StaticVRSetting)Projects.GetProject().packageData.staticVR_staticVR_3_Settings).platformSize / 10,
        _ => ((StaticVRSetting)Projects.GetProject().packageData.staticVR_staticVRSettings).platformSize / 10,
    };
    public static Vector2 sensorArea => StaticVR.GetSize() / 10;
    public static float height = 3.2f;

    /// <summary>
    /// Normalized corners: x 0 is left and 1 right, y 1 is front and 0 back.
    /// </summary>
    public static Vector2 coord_frontLeft = new Vector2(0, 1);
    public static Vector2 coord_frontRight = new Vector2(1, 1);
    public static Vector2 coord_backLeft = new Vector2(0, 0);
    public static Vector2 coord_backRight = new Vector2(1, 0);
}
