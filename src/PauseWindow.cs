/*
 * Pause window for options. Show loads stored option indices from PlayerPrefs into the option
 * elements, and Hide writes them back and saves. Changes apply at once: music and sound switch
 * audio mixer levels, and button size resizes the on-screen gamepad. Exit, restart, resume and the
 * Pause or Escape keys all call Hide, so leaving always stores the settings. Focus and
 * clickability follow the input mode.
 */
using SimpleLocalization.Models;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public class PauseWindow : BaseLevelEndWindow
{
    [SerializeField] private Button _resumeButton;
    [SerializeField] private OptionElement _music;
    [SerializeField] private OptionElement _sounds;
    [SerializeField] private OptionElement _buttonsSize;
    [SerializeField] private OptionElement _vibration;
    [SerializeField] private AudioMixer _audioMixer;

    protected override void Awake()
    {
        base.Awake();

        _exitButton.onClick.AddListener(Hide);
        _restartButton.onClick.AddListener(Hide);
        _resumeButton.onClick.AddListener(Hide);

        _music.Values.ValueChanged += MusicOnValueChanged;
        _sounds.Values.ValueChanged += SoundsOnValueChanged;
        _buttonsSize.Values.ValueChanged += ButtonsOnValueChanged;

        InputModeChecker.InputChanged += OnInputChanged;
    }

    private void Update()
    {
        // Pause input is ignored while the window's tween plays.
        if (_tween != null && _tween.IsPlaying()) return;

        if (Input.GetButtonDown("Pause") || Input.GetKeyDown(KeyCode.Escape))
        {
            Hide();
        }
    }

    private void OnDestroy()
    {
        _music.Values.ValueChanged -= MusicOnValueChanged;
        _sounds.Values.ValueChanged -= SoundsOnValueChanged;
        _buttonsSize.Values.ValueChanged -= ButtonsOnValueChanged;

        InputModeChecker.InputChanged -= OnInputChanged;
    }

    public override void Show(UnityAction onHideAction = null)
    {
        // Ignored when already open, so a repeat call does not reload the values.
        if (this.gameObject.activeSelf) return;

        base.Show(onHideAction);

        OnInputChanged(InputModeChecker.InputMode);

        // Keys that were never saved read as 0.
        _music.Values.SetValue(PlayerPrefs.GetInt("Music"));
        _sounds.Values.SetValue(PlayerPrefs.GetInt("Sounds"));
        _buttonsSize.Values.SetValue(PlayerPrefs.GetInt("ButtonsSize"));
        _vibration.Values.SetValue(PlayerPrefs.GetInt("Vibration"));
    }

    public override void Hide()
    {
        base.Hide();

        PlayerPrefs.SetInt("Music", _music.Values.Index);
        PlayerPrefs.SetInt("Sounds", _sounds.Values.Index);
        PlayerPrefs.SetInt("ButtonsSize", _buttonsSize.Values.Index);
        PlayerPrefs.SetInt("Vibration", _vibration.Values.Index);
        PlayerPrefs.Save();
    }

    private void SetMusic(bool isEnabled)
    {
        // 0 dB is full volume and -80 dB is effectively silent. The names are exposed mixer
        // parameters.
        _audioMixer.SetFloat("Music", isEnabled ? 0 : -80);
    }

    private void SetSounds(bool isEnabled)
    {
        _audioMixer.SetFloat("Sounds", isEnabled ? 0 : -80);
    }

    private void MusicOnValueChanged(int index)
    {
        // Only index 1 means on; any other index turns the group off.
        SetMusic(index == 1);
    }

    private void SoundsOnValueChanged(int index)
    {
        SetSounds(index == 1);
    }

    private void ButtonsOnValueChanged(int index)
    {
        Game.Instance.Gamepad.SetSize(index);
    }

    #region Input mode

    private void OnInputChanged(InputMode mode)
    {
        // Does nothing while hidden; Show calls this itself after base.Show.
        if (!this.gameObject.activeSelf) return;

        _resumeButton.gameObject.SetActive(mode == InputMode.Mouse);

        var elements = this.GetComponentsInChildren<OptionElement>();
        for (int i = 0; i < elements.Length; i++)
        {
            // Option buttons respond only in key mode, and the resume button is visible only with
            // the mouse.
            elements[i].Button.enabled = mode == InputMode.Keys;
        }

        // clear selection
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        if (mode == InputMode.Keys)
        {
            // After clearing, selects the music option so keyboard navigation starts there.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(_music.gameObject);
        }
    }

    #endregion
}
