using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Mouse position relative to an area of the screen, and clicks in it.
/// </summary>
public class MouseRelativePosition : MonoBehaviour
{
    [SerializeField, Tooltip("Area of the screen, in pixels.")]
    private Rect _screenArea;

    /// <summary>
    /// Last mouse position in the area, 0..1 on each axis.
    /// </summary>
    public Vector2 relativePosition;
    public UnityEvent OnClick = new UnityEvent();

    void Update()
    {
        Vector2 mousePosition = Input.mousePosition;

        if (!_screenArea.Contains(mousePosition))
            return;

        relativePosition = Rect.PointToNormalized(_screenArea, mousePosition);

        if (Input.GetMouseButtonDown(0))
            OnClick.Invoke();
    }
}
