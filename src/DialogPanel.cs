/*
 * Queues dialog lines and shows them one at a time in a speech box that scales open, flips between
 * lines, and closes when the queue empties, invoking the hide callback. Each line can switch the
 * cinematic letterbox stripes on or off; the stripes slide in or out while listed UI groups fade.
 * The next button and the Submit axis advance the dialog. The skip button, and the Cancel axis
 * when skipping is allowed, clear the queue and advance, which closes the box. A playing
 * _dialogTween blocks advancing, so input during an animation is ignored.
 */
using System.Collections.Generic;
using DG.Tweening;
using SimpleLocalization.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DialogPanel : MonoBehaviour
{
    #region Private members

    [SerializeField] private RectTransform _topStripe;
    [SerializeField] private RectTransform _bottomStripe;
    [SerializeField] private Image _dialog;
    [SerializeField] private Image _icon;
    [SerializeField] private Image _additionalIcon;
    [SerializeField] private Text _text;
    [SerializeField] private Button _nextButton;
    [SerializeField] private Button _skipButton;
    [SerializeField] private CanvasGroup[] _hideElements;
    [Space(10)] [SerializeField] private DialogType[] _dialogTypes;
    /// <summary>
    /// Works as a queue, with the front at index 0.
    /// </summary>
    private readonly List<Dialog> _dialogs = new List<Dialog>();
    [SerializeField] private float _time = 0.35f;
    private bool isCinematic;
    private Tweener _dialogTween;
    private UnityAction _onHideAction;

    #endregion

    #region Monobehaviour

    private void Awake()
    {
        _nextButton.onClick.AddListener(ShowNextDialog);
        _skipButton.onClick.AddListener(() =>
        {
            _dialogs.Clear();
            ShowNextDialog();
        });
    }

    private void Update()
    {
        if (!IsDialog) return;

        if (CanBeSkipped)
            if (Input.GetAxis("Cancel") > 0f)
            {
                _dialogs.Clear();
                ShowNextDialog();
            }

        if (Input.GetAxis("Submit") > 0f) ShowNextDialog();
    }

    #endregion

    #region Properties

    public bool IsDialog => _dialog.gameObject.activeSelf;

    public bool CanBeSkipped
    {
        get => _skipButton.gameObject.activeSelf;
        set => _skipButton.gameObject.SetActive(value);
    }

    #endregion

    #region Public methods

    public void AddDialogs(List<Dialog> dialogs, UnityAction onHideAction = null)
    {
        _dialogs.AddRange(dialogs);
        // Each call replaces the hide callback, so only the latest one is invoked when the box
        // closes.
        _onHideAction = onHideAction;

        // Starts showing only while the box is hidden; otherwise the added lines wait their turn.
        if (!IsDialog && _dialogs.Count > 0) ShowNextDialog();
    }

    #endregion

    #region Top panel

    void ShowNextDialog()
    {
        if (_dialogTween != null && _dialogTween.IsPlaying()) return;

        if (_dialogs.Count == 0)
        {
            // An empty queue with the box already hidden does nothing.
            if (!_dialog.gameObject.activeSelf) return;

            _dialogTween = _dialog.transform.DOScaleX(0, _time).SetEase(Ease.InBack).OnComplete(() =>
            {
                _dialog.gameObject.SetActive(false);
                _nextButton.gameObject.SetActive(false);
                if (_topStripe.gameObject.activeSelf) HideCinematics();
                if (_onHideAction != null) _onHideAction();
            });
            if (_additionalIcon.gameObject.activeSelf)
                _additionalIcon.transform.DOLocalMoveX(200f, _time).SetRelative().SetEase(Ease.InCubic).OnComplete(() =>
                {
                    _additionalIcon.gameObject.SetActive(false);
                });

            return;
        }

        var dialog = _dialogs[0];
        _dialogs.RemoveAt(0);

        // The stripes follow each line's cinematic flag and change only when the state differs.
        if (dialog.IsCinematic && !_topStripe.gameObject.activeSelf)
            ShowCinematics();
        else if (!dialog.IsCinematic && _topStripe.gameObject.activeSelf) HideCinematics();


        if (IsDialog)
        {
            // Two yoyo loops shrink the box to 0.1 and back. OnStepComplete fires after each loop,
            // so the new content is set at the narrowest point and again, with the same line, at
            // the end.
            _dialogTween = _dialog.transform.DOScaleX(0.1f, _time).SetEase(Ease.InBack)
                .SetLoops(2, LoopType.Yoyo).OnStepComplete(() => SetDialog(dialog));
        }
        else
        {
            SetDialog(dialog);
            // When opening, the content is set first and the box grows from zero width. For a
            // cinematic line this is delayed by _time so the stripes arrive first.
            _dialog.transform.localScale = new Vector3(0, 1, 1);
            _dialog.gameObject.SetActive(true);
            _nextButton.gameObject.SetActive(true);

            _dialogTween = _dialog.transform.DOScaleX(1, _time).SetEase(Ease.OutBack)
                .SetDelay(dialog.IsCinematic ? _time : 0);
        }
    }

    private void SetDialog(Dialog dialog)
    {
        // Falls back to the first type when no name matches, which needs at least one type
        // configured.
        var type = _dialogTypes[0];

        for (var i = 0; i < _dialogTypes.Length; i++)
        {
            if (_dialogTypes[i].Name != dialog.Type) continue;

            type = _dialogTypes[i];
            break;
        }

        // Right-side speakers are mirrored by a 180° Y rotation, and the text is mirrored too so
        // it still reads correctly.
        _dialog.transform.localEulerAngles = new Vector3(0, type.IsLeft ? 0 : 180, 0);
        _dialog.color = type.Color;

        _icon.sprite = type.Icon;

        _text.transform.localEulerAngles = new Vector3(0, type.IsLeft ? 0 : 180, 0);
        _text.text = Sl.GetValue(dialog.Text);

        // With no additional icon, any icon already shown stays as it is.
        if (type.AdditionalIcon == null)
            return;

        if (!_additionalIcon.gameObject.activeSelf)
        {
            // Slides in from 200 units to the right of its resting place.
            _additionalIcon.transform.DOLocalMoveX(200f, _time).From(true).SetEase(Ease.OutCubic);
            _additionalIcon.gameObject.SetActive(true);
        }

        _additionalIcon.sprite = type.AdditionalIcon;
    }

    #endregion

    #region Camera strips

    void ShowCinematics()
    {
        _topStripe.gameObject.SetActive(true);
        // The relative From() starts each stripe one stripe-height off its place and moves it in.
        _topStripe.DOLocalMoveY(_topStripe.rect.height, _time).From(true);
        _bottomStripe.gameObject.SetActive(true);
        _bottomStripe.DOLocalMoveY(-_bottomStripe.rect.height, _time).From(true);

        for (var i = 0; i < _hideElements.Length; i++)
        {
            var element = _hideElements[i];
            DOTween.To(() => element.alpha, value => { element.alpha = value; }, 0, _time);
        }
    }

    void HideCinematics()
    {
        // The original positions are restored after the slide-out, so the next ShowCinematics
        // starts from the same place. The slide waits _time.
        var topPos = _topStripe.localPosition;
        _topStripe.DOLocalMoveY(_topStripe.rect.height, _time).SetRelative().SetDelay(_time).OnComplete(() =>
        {
            _topStripe.gameObject.SetActive(false);
            _topStripe.localPosition = topPos;
        });
        var bottomPos = _bottomStripe.localPosition;
        _bottomStripe.DOLocalMoveY(-_bottomStripe.rect.height, _time).SetRelative().SetDelay(_time).OnComplete(() =>
        {
            _bottomStripe.gameObject.SetActive(false);
            _bottomStripe.localPosition = bottomPos;
        });

        for (var i = 0; i < _hideElements.Length; i++)
        {
            var element = _hideElements[i];
            DOTween.To(() => element.alpha, value => { element.alpha = value; }, 1, _time).SetDelay(_time);
        }
    }

    #endregion

    #region Inner classes

    /// <summary>
    /// An editor-configured style for each speaker name, matched against Dialog.Type.
    /// </summary>
    [System.Serializable]
    private class DialogType
    {
        [SerializeField] private string _name;
        [SerializeField] private Sprite _icon;
        [SerializeField] private Sprite _additionalIcon;
        [SerializeField] private bool _isLeft;
        [SerializeField] private Color _color;

        public string Name => _name;
        public Sprite Icon => _icon;
        public Sprite AdditionalIcon => _additionalIcon;
        public bool IsLeft => _isLeft;
        public Color Color => _color;
    }

    #endregion
}
