// Stand-in for the maker's Solvira SDK: its singletons reach the Virtualis ones, and its device settings
// come from the patient manager's project, here one project whose plates measure 250 x 450 mm.
using UnityEngine;

namespace Solvira
{
    public class Singleton<T> : Virtualis.Singleton<T> where T : MonoBehaviour
    {
    }

    public class PersistentSingleton<T> : Virtualis.PersistentSingleton<T> where T : class, new()
    {
    }
}

namespace Solvira.Tools
{
    public class StaticVRSetting
    {
        /// <summary>Size of one plate, in mm.</summary>
        public Vector2 platformSize;
    }
}

namespace Solvira.Tools.PackageData
{
    public class ProjectPackageData
    {
        public object staticVR_staticVRSettings = new StaticVRSetting { platformSize = new Vector2(250, 450) };
        public object staticVR_motionVRSettings = new StaticVRSetting { platformSize = new Vector2(250, 450) };
        public object staticVR_staticVR_3_Settings = new StaticVRSetting { platformSize = new Vector2(250, 450) };
    }
}

namespace Solvira.PatientManager.Core
{
    using Solvira.Tools.PackageData;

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

namespace Solvira.PatientManager.Settings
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

namespace Solvira.Device.Platform
{
    using Solvira.PatientManager.Core;
    using Solvira.Tools;

    public static class StaticVR
    {
        public static Vector2 GetSize() => ((StaticVRSetting)Projects.GetProject().packageData.staticVR_motionVRSettings).platformSize;
    }
}
