/*
 * Base for menu screens that show and hide by toggling their GameObject and react to the static
 * InputModeChecker.InputChanged event. Show applies the current input mode at once, and the
 * handler reapplies it on later changes while the screen is active. In Keys mode it selects a
 * first navigable child and turns the back button edge-on; otherwise it clears the selection and
 * restores the button. Subclasses add work through ProcessInputChange, which runs before that
 * selection logic.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public abstract class BaseScreen : MonoBehaviour
{
    [SerializeField] protected Button _backButton;

    #region Methods
    public virtual void Show()
    {
        gameObject.SetActive(true);

        // Needed because the event fires only on later changes, and the handler returns early
        // while the object is inactive.
        OnInputChanged(InputModeChecker.InputMode);
    }
    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
    #endregion

    #region Unity
    protected virtual void Awake()
    {
        InputModeChecker.InputChanged += OnInputChanged;
    }
    protected virtual void Update()
    {
        if (_backButton != null)
        {
            if (Input.GetButtonDown("Cancel"))
            {
                // Lets the Cancel input press the back button the way a navigation submit would.
                _backButton.OnSubmit(new BaseEventData(EventSystem.current));
            }
        }
    }
    protected virtual void OnDestroy()
    {
        InputModeChecker.InputChanged -= OnInputChanged;
    }
    #endregion

    #region Methods
    protected virtual void ProcessInputChange(InputMode mode) { }
    #endregion

    #region Private Methods
    private void OnInputChanged(InputMode mode)
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        ProcessInputChange(mode);

        if (mode == InputMode.Keys)
        {
            // This counts selectables in the whole scene, and the search below may still return
            // null, which leaves nothing selected.
            if (Selectable.allSelectables.Count > 0)
            {
                if (EventSystem.current.currentSelectedGameObject == null)
                {
                    EventSystem.current.SetSelectedGameObject(FindFirstEnabledSelectable());
                }
            }
            if (_backButton != null)
            {
                _backButton.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
            }
        }
        else
        {
            EventSystem.current.SetSelectedGameObject(null);
            if (_backButton != null)
            {
                _backButton.transform.localEulerAngles = Vector3.zero;
            }
        }
    }
    private GameObject FindFirstEnabledSelectable()
    {
        GameObject go = null;
        Selectable[] components = GetComponentsInChildren<Selectable>();

        foreach (var component in components)
        {
            if (component.IsActive() && component.IsInteractable())
            {
                if (component.navigation.mode != Navigation.Mode.None)
                {
                    go = component.gameObject;
                    break;
                }
            }
        }

        return go;
    }
    #endregion
}
