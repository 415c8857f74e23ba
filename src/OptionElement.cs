/*
 * Pairs a Button with a ButtonValues so every click advances the values to their next entry.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class OptionElement : MonoBehaviour
{
    private Button _button;
    [SerializeField] private ButtonValues _values;

    #region Interface
    public Button Button
    {
        get
        {
            // Lazily cached; RequireComponent keeps a Button on this object.
            return _button ?? (_button = GetComponent<Button>());
        }
    }
    public ButtonValues Values
    {
        get
        {
            return _values;
        }
    }
    #endregion

    private void Awake()
    {
        Button.onClick.AddListener(() => _values.NextValue());
    }
}
