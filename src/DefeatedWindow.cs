/*
 * Defeat screen offering a single revive for a rewarded video: the button and tip show only if the
 * Game hasn't revived yet, and the button is greyed out when no video is ready. The video reward
 * only sets a flag, and Update then revives the Game and hides the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class DefeatedWindow : BaseLevelEndWindow
{
    [Space(10)]
    [SerializeField] Text _text;
    [SerializeField] Text _tipText;
    [SerializeField] Button _videoButton;

    bool _needToHide;

    protected override void Awake()
    {
        base.Awake();

        _videoButton.onClick.AddListener(() => App.ShowRewarded(() => { _needToHide = true; }));
        InputModeChecker.InputChanged += OnInputChanged;
    }

    void Update()
    {
        if (_needToHide)
        {
            Game.Instance.Revive();
            Hide();

            _needToHide = false;
        }
    }

    void OnDestroy()
    {
        // The event is static, so the handler must be removed or it would stay subscribed after
        // this window is gone.
        InputModeChecker.InputChanged -= OnInputChanged;
    }

    public override void Show(UnityEngine.Events.UnityAction onHideAction = null)
    {
        base.Show(onHideAction);

        // Re-runs the input handler so keyboard players get the restart button focused as soon as
        // the window opens.
        OnInputChanged(InputModeChecker.InputMode);

        _videoButton.gameObject.SetActive(!Game.Instance.WasRevived);
        _tipText.gameObject.SetActive(_videoButton.gameObject.activeSelf);
        if (Game.Instance.WasRevived)
            _text.text = SimpleLocalization.Models.Sl.GetValue("Defeat Tip");

        if (!_videoButton.gameObject.activeSelf)
            return;

        _videoButton.interactable = App.IsRewardedReady();
        if (!_videoButton.interactable)
        {
            _videoButton.GetComponent<Animator>().enabled = false;
            _videoButton.GetComponent<Image>().color = Color.gray;
            _videoButton.transform.GetChild(0).GetComponent<Image>().color = Color.gray;
        }
    }

    void OnInputChanged(InputMode mode)
    {
        if (mode == InputMode.Keys)
            _restartButton.Select();
    }
}
