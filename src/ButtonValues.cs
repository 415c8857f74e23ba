/*
 * A button that cycles through a fixed list of localization keys on each click. It shows the
 * localized text, with an optional colour per index, and raises ValueChanged with the new index.
 * Clicking wraps from the last index back to zero, while SetValue clamps to the valid range.
 */
using SimpleLocalization.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonValues : MonoBehaviour
{
    private Button _button;

    [SerializeField]
    private Text _text;
    [SerializeField]
    private string[] _values;
    [SerializeField]
    private Color[] _valueColors;
    [SerializeField]
    private int _defaultValueIndex;

    public int Index { get; private set; }

    public string Value { get; private set; }

    public event UnityAction<int> ValueChanged;

    private void Awake()
    {
        // A default past the end is pulled back to the last key: a default of 5 with three values
        // becomes 2.
        if (_defaultValueIndex > _values.Length - 1)
        {
            _defaultValueIndex = _values.Length - 1;
        }

        Index = _defaultValueIndex;

        // Shows the starting value without raising ValueChanged, so listeners see no change at
        // startup.
        Set(false);

        _button = GetComponent<Button>();
        _button.onClick.AddListener(() =>
        {
            Index++;
            if (Index > _values.Length - 1)
            {
                Index = 0;
            }

            Set();
        });
    }

    public void NextValue()
    {
        // Goes through the button's submit handling, which fires onClick, so the wrap-around
        // listener in Awake runs just as it does for a click.
        _button.OnSubmit(new BaseEventData(EventSystem.current));
    }

    public void SetValue(int index)
    {
        Index = Mathf.Clamp(index, 0, _values.Length - 1);

        Set();
    }


    private void Set(bool invokeEvent = true)
    {
        Value = _values[Index];

        if (_text != null)
        {
            _text.text = Sl.GetValue(Value);

            // Colours are optional per index. An index beyond the colour array keeps the text's
            // current colour.
            if (Index < _valueColors.Length)
            {
                _text.color = _valueColors[Index];
            }
        }

        if (invokeEvent && ValueChanged != null)
        {
            ValueChanged(Index);
        }
    }
}
