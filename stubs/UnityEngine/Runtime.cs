// Stand-in for the Unity engine's runtime: Debug, Time, Input, KeyCode, Application, SceneManager, and
// Player, the host-side API that plays Unity's part: it runs the player loop as Unity does (Awake when a
// component is added to an active object, Start before its first Update, Update each frame for enabled
// behaviours on active objects, found by reflection; an exception is logged and the frame goes on),
// feeds keys, mouse and button clicks, and prints the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Flatten(message));
        public static void LogError(object message) => Console.WriteLine("[Error] " + Flatten(message));

        private static string Flatten(object message) => (message?.ToString() ?? "Null").Replace("\r", "").Replace("\n", " | ");
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public enum KeyCode
    {
        None,
        Space,
        Escape,
    }

    public static class Input
    {
        internal static KeyCode keyDown;
        internal static bool mouseDown;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == keyDown;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    }

    public static class Application
    {
        public static event Func<bool> wantsToQuit;

        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");

        public static void Quit()
        {
            if (wantsToQuit != null && wantsToQuit.GetInvocationList().Cast<Func<bool>>().Any(wants => !wants()))
                return;

            Debug.Log("[Application] quit");
            Player.IsRunning = false;
        }

        internal static void ClearWantsToQuit() => wantsToQuit = null;
    }

    /// <summary>
    /// Host side of the stand-in: what Unity does around the project's scripts.
    /// </summary>
    public static class Player
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static Action _buildScene;
        internal static bool loading;

        internal static event Action Resetting;

        public static bool IsRunning { get; internal set; }
        public static IEnumerable<GameObject> Objects => _objects.Where(o => !o.destroyed).ToList();

        /// <summary>
        /// Starts the application afresh with its one scene, built by <paramref name="buildScene"/>.
        /// </summary>
        public static void Launch(Action buildScene)
        {
            _objects.ToList().ForEach(Destroy);
            Application.ClearWantsToQuit();
            Resetting?.Invoke();
            _buildScene = buildScene;
            IsRunning = true;
            LoadScene();
        }

        internal static void LoadScene()
        {
            _objects.Where(o => !o.persistent).ToList().ForEach(Destroy);
            Time.timeSinceLevelLoad = 0;
            // As when Unity loads a scene: serialized fields are set before any Awake.
            loading = true;
            _buildScene();
            loading = false;
            Objects.Where(o => o.transform.parent == null && o.activeSelf).ToList().ForEach(AwakeAll);
        }

        /// <summary>
        /// Runs one frame of <paramref name="deltaTime"/> seconds.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var behaviours = RunnableBehaviours();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in behaviours.Where(IsRunnable))
                Call(behaviour, "Update");

            Time.timeSinceLevelLoad += deltaTime;
            Input.keyDown = KeyCode.None;
            Input.mouseDown = false;
        }

        /// <summary>
        /// Holds <paramref name="key"/> down during the next frame.
        /// </summary>
        public static void PressKey(KeyCode key) => Input.keyDown = key;

        /// <summary>
        /// Moves the mouse to (x, y) in screen pixels and clicks during the next frame.
        /// </summary>
        public static void MouseClick(float x, float y)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            Input.mouseDown = true;
        }

        /// <summary>
        /// Clicks the active, interactable button named <paramref name="buttonName"/>. False when there is none.
        /// </summary>
        public static bool Click(string buttonName)
        {
            var button = Objects.Where(o => o.name == buttonName && o.activeInHierarchy)
                .Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null && b.interactable);
            button?.onClick.Invoke();
            return button != null;
        }

        /// <summary>
        /// Prints every active object's path with its text, colour, anchors (where set) and line points.
        /// </summary>
        public static void PrintScreen(TextWriter writer)
        {
            foreach (var gameObject in Objects.Where(o => o.transform.parent == null).SelectMany(Hierarchy).Where(o => o.activeInHierarchy))
            {
                var line = Path(gameObject.transform);
                var rectTransform = (RectTransform)gameObject.transform;
                if (rectTransform.anchorsSet)
                    line += $" anchors {rectTransform.anchorMin}-{rectTransform.anchorMax}";
                if (gameObject.GetComponent<Text>() is Text text)
                    line += $" text \"{text.text}\" {text.color}";
                if (gameObject.GetComponent<Button>() is Button button && !button.interactable)
                    line += " (not interactable)";
                if (gameObject.GetComponent<UILineRenderer>() is UILineRenderer lineRenderer && lineRenderer.Points.Length > 0)
                    line += $" points {lineRenderer.Points.Length} last {lineRenderer.Points.Last()}";
                writer.WriteLine(line);
            }
        }

        internal static void Register(GameObject gameObject) => _objects.Add(gameObject);

        internal static void Destroy(GameObject gameObject)
        {
            gameObject.transform.children.ToList().ForEach(child => Destroy(child.gameObject));
            gameObject.destroyed = true;
            gameObject.components.ForEach(component => component.destroyed = true);
            _objects.Remove(gameObject);
        }

        internal static void AwakeAll(GameObject gameObject)
        {
            gameObject.components.ToList().ForEach(Awake);
            gameObject.transform.children.Where(child => child.gameObject.activeSelf).ToList().ForEach(child => AwakeAll(child.gameObject));
        }

        internal static void Awake(Component component)
        {
            if (loading || component.awoken || !(component is MonoBehaviour))
                return;
            component.awoken = true;
            Call(component, "Awake");
        }

        private static List<MonoBehaviour> RunnableBehaviours() => _objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).Where(IsRunnable).ToList();

        private static bool IsRunnable(MonoBehaviour behaviour) => behaviour.enabled && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;

        private static IEnumerable<GameObject> Hierarchy(GameObject root) =>
            new[] { root }.Concat(root.transform.children.SelectMany(child => Hierarchy(child.gameObject)));

        private static string Path(Transform transform) => transform.parent == null ? transform.gameObject.name : Path(transform.parent) + "/" + transform.gameObject.name;

        private static void Call(Component component, string methodName)
        {
            for (var type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var method = type.GetMethod(methodName, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method == null)
                    continue;
                try
                {
                    method.Invoke(component, null);
                }
                catch (TargetInvocationException exception)
                {
                    Debug.LogError($"{exception.InnerException.GetType().Name} in {component.GetType().Name}.{methodName}: {exception.InnerException.Message}");
                }
                return;
            }
        }
    }

    namespace SceneManagement
    {
        public struct Scene
        {
            public int buildIndex;
        }

        public static class SceneManager
        {
            /// <summary>The build holds one scene: the exercise scene.</summary>
            public static int sceneCountInBuildSettings => 1;

            public static Scene GetActiveScene() => new Scene { buildIndex = 0 };

            public static void LoadScene(int sceneBuildIndex) => Player.LoadScene();
        }
    }
}
