/*
 * Tracks whether the player uses the mouse or the listed input buttons, as a static mode shared
 * across scenes by one surviving instance. Pressing a button with no mouse button or touch down
 * switches to Keys, optionally hiding and locking the cursor and disabling the UI raycaster; any
 * mouse button or touch switches back. Each change raises the static InputChanged event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Определяет, с каким устройством работает игрок - клавиатурой или мышкой.
// Позволяет выключить курсор мыши при работе с клавиатурой.
public class InputModeChecker : MonoBehaviour
{
    public static event UnityAction<InputMode> InputChanged;

    static InputModeChecker _instance;

    [SerializeField] bool _debugLog;
    [SerializeField] bool _lockCursorOnKeysMode = true;
    [SerializeField] bool _disableRaycasterOnKeysMode = true;

    public static InputMode InputMode { get; private set; }


    void Awake()
    {
        // A second copy destroys itself, so only the first keeps running across scene loads.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        // Only Mouse and Keys are ever set here; Joystick is never entered by this class.
        if (InputMode == InputMode.Mouse && AnyKey() && !AnyMouse())
        {
            InputMode = InputMode.Keys;
            if (_lockCursorOnKeysMode)
            {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }

            if (_disableRaycasterOnKeysMode)
                FindObjectOfType<GraphicRaycaster>().enabled = false;

            if (_debugLog)
                Debug.Log("Input mode is " + InputMode);

            InputChanged?.Invoke(InputMode);
        }
        else if (InputMode == InputMode.Keys && AnyMouse())
        {
            // Switching back always restores the cursor and raycaster, even when the options
            // disabled neither.
            InputMode = InputMode.Mouse;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            FindObjectOfType<GraphicRaycaster>().enabled = true;

            if (_debugLog)
                Debug.Log("Input mode is " + InputMode);

            InputChanged?.Invoke(InputMode);
        }
    }



    bool AnyMouse()
    {
        // Checks the first five mouse buttons, indices 0 to 4, then any touch.
        for (int i = 0; i < 5; i++)
        {
            if (Input.GetMouseButton(i))
                return true;
        }

        if (Input.touchCount > 0)
            return true;

        return false;
    }

    bool AnyKey()
    {
        if (Input.GetButton("Horizontal")
            || Input.GetButton("Vertical")
            || Input.GetButton("Attack")
            || Input.GetButton("Special")
            || Input.GetButton("Jump")
            || Input.GetButton("Fire"))
            return true;

        return false;
    }
}

/// <summary>
/// The device the player works with; Mouse comes first, as the checker starts in mouse mode.
/// </summary>
public enum InputMode { Mouse, Keys, Joystick }
