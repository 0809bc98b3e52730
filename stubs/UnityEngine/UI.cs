// Stand-in for Unity's events and UI (UnityEvent, UnityAction, Button, Text) and for Unity UI Extensions'
// UILineRenderer: the members that the project calls; what they show is printed by Player.PrintScreen.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => _listeners.Add(call);
        public void RemoveListener(UnityAction call) => _listeners.Remove(call);

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray())
                listener();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
        public bool interactable { get; set; } = true;
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = new Color(0.1960784f, 0.1960784f, 0.1960784f);
    }
}

namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : MonoBehaviour
    {
        public Vector2[] Points { get; set; } = new Vector2[0];
    }
}
