/*
 * Level-completion window that wires its buttons in Awake either to continue to the next level or,
 * on the last level, to load the final scene. It then animates a results screen. SetData fills in
 * the time, rank letters and points, and sets the record, death and tip objects active. Show must
 * follow SetData, because it reads those active flags, hides everything, and reveals the rows one
 * by one with staggered fades and slides before showing the flagged objects. In key input mode,
 * focus moves to a button.
 */
using DG.Tweening;
using SimpleLocalization.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CompletedWindow : BaseLevelEndWindow
{
    #region Private members

    [Space(10)] [SerializeField] private Text _headerText;
    [SerializeField] private Color[] _rankColors;
    [SerializeField] private Text[] _texts;
    [SerializeField] private Text[] _values;
    [SerializeField] private GameObject _record;
    [SerializeField] private GameObject _death;
    [SerializeField] private GameObject _recordTip;
    [SerializeField] private Button _nextLevelButton;
    [SerializeField] private AudioSource _rankAudio;
    [SerializeField] private float _textsTime = 0.5f;

    #endregion

    protected override void Awake()
    {
        base.Awake();

        // handle final level
        if (App.CurrentGameLevel == App.GetCurrentGameLevels().Count - 1)
        {
            // Clears the exit listeners that are already registered, so exit leads only to the
            // final scene.
            _exitButton.onClick.RemoveAllListeners();
            _exitButton.onClick.AddListener(() => { SceneLoader.LoadScene("Final Cartoons"); });
            _nextLevelButton.onClick.AddListener(() => { SceneLoader.LoadScene("Final Cartoons"); });
        }
        else
        {
            _nextLevelButton.onClick.AddListener(() =>
            {
                // The shared level index is advanced before loading so the Game scene picks up the
                // next level. Disabling the button stops a second press while the scene loads.
                App.CurrentGameLevel++;
                SceneLoader.LoadScene("Game");
                _nextLevelButton.enabled = false;
                App.LevelAtempts = 0;
            });
        }

        // Unsubscribed in OnDestroy, which also invokes the stored hide action.
        InputModeChecker.InputChanged += OnInputChanged;
    }

    private void OnDestroy()
    {
        InputModeChecker.InputChanged -= OnInputChanged;
        if (_onHideAction != null) _onHideAction();
    }

    public override void Show(UnityAction onHideAction = null)
    {
        base.Show(onHideAction);

        OnInputChanged(InputModeChecker.InputMode);

        // Prefixes the 1-based level number. For example, index 2 and "Completed" give "3
        // Completed".
        _headerText.text = $"{App.CurrentGameLevel + 1} {_headerText.text}";

        // Assumes _values has at least as many entries as _texts.
        for (int i = 0; i < _texts.Length; i++)
        {
            _texts[i].gameObject.SetActive(false);
            _values[i].gameObject.SetActive(false);
        }

        // Snapshots the flags that SetData set, before hiding the objects for the reveal
        // animation.
        var isRecord = _record.activeSelf;
        var isDeath = _death.activeSelf;
        var isRecordTip = _recordTip.activeSelf;

        _record.SetActive(false);
        _death.SetActive(false);
        _recordTip.SetActive(false);

        for (var i = 0; i < _texts.Length; i++)
        {
            // A per-iteration copy, so each callback refers to its own row rather than the final
            // loop value.
            var index = i;

            // From() fades in from transparent. Row i starts after (i + 1) × _textsTime, so the
            // default 0.5 gives starts at 0.5 s, 1 s, 1.5 s and so on.
            _texts[i].DOFade(0, _textsTime).From().SetEase(Ease.InCubic).SetDelay(_textsTime * (i + 1));
            _texts[i].transform.DOLocalMoveX(-200f, _textsTime).From(true).SetEase(Ease.InCubic)
                .SetDelay(_textsTime * (i + 1)).OnStart(() => { _texts[index].gameObject.SetActive(true); });

            _values[i].DOFade(0, _textsTime).From().SetEase(Ease.InCubic).SetDelay(_textsTime * (i + 1));
            _values[i].transform.DOLocalMoveX(200f, _textsTime).From(true).SetEase(Ease.InCubic)
                .SetDelay(_textsTime * (i + 1)).OnStart(() => { _values[index].gameObject.SetActive(true); })
                .OnComplete(() =>
                {
                    // Each value gives a short shake and plays the rank sound once it has slid
                    // into place.
                    _values[index].transform.DOShakePosition(_textsTime * 0.5f, 20f, 60, 90f, false);
                    _rankAudio.Play();
                });
        }

        // Fixed delays of 5 × and 6 × _textsTime (2.5 s and 3 s at the default) follow the row
        // reveals.
        if (isRecord) _record.transform.DOShakePosition(_textsTime, 10f, 60, 90f, false).SetDelay(_textsTime * 5f).OnStart(() => { _record.SetActive(true); });
        if (isDeath) _death.transform.DOShakePosition(_textsTime, 10f, 60, 90f, false).SetDelay(_textsTime * 5f).OnStart(() => { _death.SetActive(true); });
        if (isRecordTip) _recordTip.transform.DOScaleY(0, _textsTime).From().SetEase(Ease.OutCubic).SetDelay(_textsTime * 6f).OnStart(() => { _recordTip.SetActive(true); });
    }

    #region Buttons

    public void SetData(int time, int[] data, bool record, bool death, bool recordTip, int totalPoints)
    {
        // Formats seconds as m:ss. For example, 125 becomes "2:05".
        _texts[0].text = $"{Sl.GetValue("Time")} <{time / 60}:{(time % 60):00}>";

        for (var i = 0; i < _values.Length; i++)
        {
            // The last value shows the raw number with totalPoints in smaller text.
            if (i == _values.Length - 1)
            {
                _values[i].text = data[i] + "<size=36> (" + totalPoints + ")</size>";
                continue;
            }

            // Maps indices 0–4 to the letters D to S, so 3 gives "A". data[i] must index both the
            // string and _rankColors.
            _values[i].text = "DCBAS"[data[i]].ToString();
            _values[i].color = _rankColors[data[i]];
        }

        _record.SetActive(record);
        _death.SetActive(death);
        _recordTip.SetActive(recordTip);
    }

    #endregion

    #region Input mode

    private void OnInputChanged(InputMode mode)
    {
        // When the level index is at or past the level count, the next button is hidden and keys
        // focus the exit button.
        if (App.CurrentGameLevel >= App.GetCurrentGameLevels().Count)
        {
            _nextLevelButton.gameObject.SetActive(false);

            if (mode == InputMode.Keys)
            {
                _exitButton.Select();
            }
        }
        else
        {
            if (mode == InputMode.Keys)
            {
                _nextLevelButton.Select();
            }
        }
    }

    #endregion
}
