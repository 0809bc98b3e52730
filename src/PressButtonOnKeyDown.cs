using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class PressButtonOnKeyDown : MonoBehaviour
{
    public KeyCode keyCode = KeyCode.Space;
    private Button button;

    // Start is called before the first frame update
    void Start()
    {
        button = GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(keyCode))
            button.onClick?.Invoke();
    }
}
