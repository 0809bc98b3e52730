// Stand-in for the Unity engine's scene objects (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform, Canvas, RenderTexture) and the inspector attributes. Not the engine: objects live
// in the list that the Player stand-in runs, and a destroyed object compares equal to null, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        /// <summary>
        /// Destroys at once, children included, whereas Unity waits until the frame ends.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
                Player.Destroy(gameObject);
            else if (obj != null)
                obj.destroyed = true;
        }

        /// <summary>
        /// A component passed here is ignored, unlike Unity, which keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            if (target is GameObject gameObject)
                gameObject.persistent = true;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object obj) => obj != null;
        public override bool Equals(object other) => other is Object obj ? this == obj : other is null && this == null;
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;
        private bool _activeSelf = true;

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }

        /// <summary>
        /// The second parameter sets a parent, not Unity's component types, and the transform is a
        /// RectTransform.
        /// </summary>
        public GameObject(string name, Transform parent = null)
        {
            this.name = name;
            transform = new RectTransform { gameObject = this };
            transform.parent = parent;
            components.Add(transform);
            Player.Register(this);
        }

        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            _activeSelf = value;
            if (activeInHierarchy)
                Player.AwakeAll(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy)
                Player.Awake(component);
            return component;
        }

        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Any tag is accepted; an unknown one gives an empty array where Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Player.Objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal bool awoken;
        internal bool started;

        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => _parent;
            set
            {
                _parent?.children.Remove(this);
                _parent = value;
                _parent?.children.Add(this);
            }
        }

        /// <summary>
        /// Matches direct children by name only, not Unity's slash-separated paths.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(child => child.gameObject.name == childName && !child.destroyed);
    }

    public class RectTransform : Transform
    {
        private Vector2 _anchorMin;
        private Vector2 _anchorMax = Vector2.one;
        internal bool anchorsSet;

        public Vector2 anchorMin { get => _anchorMin; set { _anchorMin = value; anchorsSet = true; } }
        public Vector2 anchorMax { get => _anchorMax; set { _anchorMax = value; anchorsSet = true; } }
    }

    public class Canvas : Behaviour
    {
    }

    public class RenderTexture : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    /// <summary>
    /// The required type is ignored: AddComponent adds nothing else, unlike Unity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type) { }
    }
}
