/*
 * A Text label that shows a prefix, an integer and a postfix. Setting Value animates the shown
 * number from its current value to the new one and can pulse the scale. CurrentValue is what the
 * tween moves and what UpdateText prints. Clear sets both values at once with no animation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class DynamicText : MonoBehaviour
{
    private int _value;
    private Text _text;

    private Vector3 _originScale;
    private Tweener _textTweener;
    private Tweener _transformTweener;
    private string _prefix;
    private string _postfix;

    public float ChangeTime = 1;
    public Ease EaseType = Ease.OutExpo;

    public bool IsScaleChange = true;
    public float ScaleChangeTime = 0.5f;
    public float ScaleChangeValue = 1.25f;


    protected void Awake()
    {
        _originScale = transform.localScale;
        // Prints the starting value of zero straight away.
        Clear(_value);
    }

    protected void OnDestroy()
    {
        if (_textTweener != null)
        {
            _textTweener.Kill();
        }
        if (_transformTweener != null)
        {
            _transformTweener.Kill();
        }
    }

    private Text Text
    {
        get
        {
            if (_text == null)
            {
                _text = GetComponent<Text>();
            }
            return _text;
        }
    }

    public int Value
    {
        get { return _value; }
        set
        {
            _value = value;

            // Completing the running tween first jumps the shown number to the old target, so the
            // new tween starts from there.
            _textTweener.Complete();
            // Tweens CurrentValue to the new value over ChangeTime and reprints the text on every
            // update.
            _textTweener = DOTween.To(() => CurrentValue, v => { CurrentValue = v; }, _value, ChangeTime).SetEase(EaseType).OnUpdate(UpdateText);

            if (!IsScaleChange)
            {
                return;
            }

            _transformTweener.Complete();
            // Two yoyo loops grow the label to ScaleChangeValue times its original size and back:
            // with the defaults, 1.25 over 0.5 s, then back over another 0.5 s. Completing the
            // previous pulse first keeps the size anchored to _originScale.
            _transformTweener = transform.DOScale(_originScale * ScaleChangeValue, ScaleChangeTime).SetLoops(2, LoopType.Yoyo);
        }
    }

    public string Prefix
    {
        get { return _prefix; }
        set
        {
            _prefix = value;
            UpdateText();
        }
    }

    public string Postfix
    {
        get { return _postfix; }
        set
        {
            _postfix = value;
            UpdateText();
        }
    }

    public void Clear(int value = 0)
    {
        _value = value;
        CurrentValue = _value;
        UpdateText();
    }

    private int CurrentValue { get; set; }

    private void UpdateText()
    {
        Text.text = _prefix + CurrentValue + _postfix;
    }
}
