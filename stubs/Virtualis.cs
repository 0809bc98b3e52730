// Stand-in for the maker's Virtualis SDK: singletons, the ForEach extension, the devices, the patient
// manager link and its device settings (one project whose plates measure 250 x 450 mm). The force
// plates (StaticVR) play back a recording file that the host loads; the moving platform (MotionVR+)
// logs its commands and restarts that playback; the patient manager logs what it is sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Virtualis
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static Singleton() => Player.Resetting += () => Instance = null;

        public static T Instance { get; private set; }

        protected virtual void Awake() => Instance = this as T;
    }

    public class PersistentSingleton<T> where T : class, new()
    {
        private static T _instance;

        static PersistentSingleton() => Player.Resetting += () => _instance = null;

        public static T Instance => _instance ??= new T();
    }

    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var element in source)
                action(element);
        }
    }
}

namespace Virtualis.PatientManager
{
    public static class PatientManager
    {
        public static class Communication
        {
            public static void UpdateAllParameters() => Debug.Log("[PatientManager] all parameters sent");
            public static void UpdateAllResults() => Debug.Log("[PatientManager] all results sent");
        }
    }
}

namespace Virtualis.Tools
{
    public class StaticVRSetting
    {
        /// <summary>Size of one plate, in mm.</summary>
        public Vector2 platformSize;
    }
}

namespace Virtualis.Tools.PackageData
{
    public class ProjectPackageData
    {
        public object staticVR_staticVRSettings = new StaticVRSetting { platformSize = new Vector2(250, 450) };
        public object staticVR_motionVRSettings = new StaticVRSetting { platformSize = new Vector2(250, 450) };
        public object staticVR_staticVR_3_Settings = new StaticVRSetting { platformSize = new Vector2(250, 450) };
    }
}

namespace Virtualis.PatientManager.Core
{
    using Virtualis.Tools.PackageData;

    public class Project
    {
        public ProjectPackageData packageData = new ProjectPackageData();
    }

    public static class Projects
    {
        private static readonly Project _project = new Project();

        public static Project GetProject() => _project;
    }
}

namespace Virtualis.PatientManager.Settings
{
    public enum ForcePlateDevice
    {
        StaticVR,
        MotionVR,
        StaticVR_3_4,
    }

    public static class DeviceSettings
    {
        public static ForcePlateDevice GetForcePlateDevice() => ForcePlateDevice.MotionVR;
    }
}

namespace Virtualis.Device.Platform
{
    using Virtualis.Device.Platform.Internal;
    using Virtualis.PatientManager.Core;
    using Virtualis.Tools;

    public enum State
    {
        Disconnected,
        Initialized,
    }

    public static class StaticVR
    {
        /// <summary>Below this total weight (kg) nobody stands on the plates.</summary>
        private const float _personMinimumWeight = 20;

        public static bool HasConsistentWeight() =>
            StaticVR_Manager.GetLeftWeight() is float left && StaticVR_Manager.GetRightWeight() is float right && left + right >= _personMinimumWeight;

        public static Vector2 GetSize() => ((StaticVRSetting)Projects.GetProject().packageData.staticVR_motionVRSettings).platformSize;
    }

    public static class MotionVRPlus
    {
        public static bool IsReady() => true;

        public static void SendRealSurgePositionAndSpeed(float meters, float metersPerSecond)
        {
            Debug.Log($"[MotionVR+] surge to {meters:F4} m at {metersPerSecond:F4} m/s");
            StaticVR_Manager.RestartPlayback();
        }
    }
}

namespace Virtualis.Device.Platform.Internal
{
    /// <summary>
    /// Plays back a CSV recording: time,left_x,left_y,right_x,right_y,left_weight,right_weight
    /// (COP in plate-relative units -1..1, weights in kg), from time 0 at each platform move.
    /// </summary>
    public static class StaticVR_Manager
    {
        private static List<float[]> _rows;
        private static float? _moveTime;

        static StaticVR_Manager() => Player.Resetting += () => _rows = null;

        /// <summary>Host side: loads the recording that the plates play back.</summary>
        public static void Load(string path)
        {
            _rows = File.ReadLines(path).Skip(1).Where(line => line.Trim().Length > 0)
                .Select(line => line.Split(',').Select(cell => float.Parse(cell, CultureInfo.InvariantCulture)).ToArray()).ToList();
            _moveTime = null;
        }

        internal static void RestartPlayback() => _moveTime = Time.timeSinceLevelLoad;

        public static State GetState() => _rows == null ? State.Disconnected : State.Initialized;

        public static Vector2? GetRawLeftCoP() => GetCoP(1);
        public static Vector2? GetRawRightCoP() => GetCoP(3);
        public static Vector2? GetLeftCoP() => GetCoP(1);
        public static Vector2? GetRightCoP() => GetCoP(3);
        public static float? GetLeftWeight() => CurrentRow()?[5];
        public static float? GetRightWeight() => CurrentRow()?[6];

        private static Vector2? GetCoP(int column)
        {
            var row = CurrentRow();
            if (row == null || row[column == 1 ? 5 : 6] <= 0)
                return null;
            return new Vector2(row[column], row[column + 1]);
        }

        private static float[] CurrentRow()
        {
            if (_rows == null)
                return null;
            float time = _moveTime == null ? 0 : Time.timeSinceLevelLoad - _moveTime.Value;
            return _rows.LastOrDefault(row => row[0] <= time) ?? _rows[0];
        }
    }
}
