using UnityEngine;

/// <summary>
/// The menu's on-screen joystick. OnRelease fires when the touch or click is let go.
/// </summary>
public class GUI_Joystick : MonoBehaviour {
    public event System.Action OnRelease;

    void Update()
    {
        if (Input.GetMouseButtonUp(0) && OnRelease != null)
            OnRelease();
    }
}
