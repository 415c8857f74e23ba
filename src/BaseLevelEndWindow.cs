/*
 * Abstract end-of-level popup. Show fades in a dark backdrop, pops in the window and the optional
 * header with a back-out ease, and plays an optional sound. Hide reverses this and deactivates the
 * object once the window tween ends. The buttons go to the "Menu" scene or reload "Game" through
 * SceneLoader. Show and Hide return early if the object is already in the state they set, so
 * repeated calls don't restart the tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class BaseLevelEndWindow : MonoBehaviour
{
    /// <summary>
    /// Holds the backdrop alpha set in the editor. It is read on the first Show, because Show
    /// zeroes the alpha before fading back up to this value.
    /// </summary>
    private float _blackAlpha;
    private float _audioVolume;

    protected UnityAction _onHideAction;
    protected Tweener _tween;

    [SerializeField]
    protected Image _black;
    [SerializeField]
    protected Transform _window;
    [SerializeField]
    protected Transform _header;
    [SerializeField]
    protected Button _exitButton;
    [SerializeField]
    protected Button _restartButton;
    [SerializeField]
    protected AudioSource _audio;
    [SerializeField]
    protected float _showTime = 0.5f;


    protected virtual void Awake()
    {
        _exitButton.onClick.AddListener(() => { SceneLoader.LoadScene("Menu"); });
        _restartButton.onClick.AddListener(() => { SceneLoader.LoadScene("Game"); });
        if (_audio != null)
        {
            // The volume is read once here, because Hide fades the source down to zero and Show
            // needs the original value back.
            _audioVolume = _audio.volume;
        }
    }

    public virtual void Show(UnityAction onHideAction = null)
    {
        if (gameObject.activeSelf)
        {
            return;
        }

        _onHideAction = onHideAction;

        gameObject.SetActive(true);
        if (_blackAlpha == 0)
        {
            _blackAlpha = _black.color.a;
        }

        // Tweens made while this flag is true run on unscaled time, so the popup still animates
        // when timeScale is zero. The flag is reset right after so later tweens elsewhere keep
        // scaled time.
        DOTween.defaultTimeScaleIndependent = true;

        _black.color = new Color(_black.color.r, _black.color.g, _black.color.b, 0);
        _black.DOFade(_blackAlpha, _showTime);

        _window.localScale = Vector3.zero;
        _tween = _window.DOScale(1, _showTime).SetEase(Ease.OutBack);

        if (_header != null)
        {
            _header.localScale = new Vector3(0f, 1, 1);
            // The header starts stretching at half the show time: with 0.5 s it begins at 0.25 s
            // and ends at 0.75 s.
            _header.DOScaleX(1, _showTime).SetEase(Ease.OutBack).SetDelay(_showTime * 0.5f);
        }

        DOTween.defaultTimeScaleIndependent = false;

        if (_audio != null)
        {
            // Hide fades the sound out, so its volume is put back before it plays again.
            _audio.volume = _audioVolume;
            _audio.Play();
        }
    }

    public virtual void Hide()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        DOTween.defaultTimeScaleIndependent = true;

        _black.DOFade(0, _showTime);
        _tween = _window.DOScale(0, _showTime).SetEase(Ease.InCubic).OnComplete(() => { gameObject.SetActive(false); });

        if (_audio != null)
        {
            _audio.DOFade(0, 0.35f).OnComplete(() => { _audio.Stop(); });
        }

        DOTween.defaultTimeScaleIndependent = false;

        // The callback runs as soon as the hide starts, not when the window tween completes.
        if (_onHideAction != null)
        {
            _onHideAction();
        }
    }
}
