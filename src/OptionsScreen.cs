/*
 * Options screen that loads saved settings into its option elements on Show and writes them back
 * to PlayerPrefs on Hide. Music, sound and language changes are forwarded as they happen, while
 * button size and vibration are only stored. Separate buttons toggle the play services login, open
 * achievements and open credits. Option buttons are enabled only in Keys mode, and in Mouse mode
 * the selection is cleared.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OptionsScreen : BaseScreen
{
    [SerializeField] private OptionElement _music, _sounds, _buttonsSize, _vibration, _language;
    [SerializeField] private Button _playServicesButton, _achievementsButton, _creditsButton;

    #region Unity
    protected override void Awake()
    {
        base.Awake();
        _backButton.onClick.AddListener(ScreenManager.Show<MainScreen>);

        _music.Values.ValueChanged += MusicOnValueChanged;
        _sounds.Values.ValueChanged += SoundsOnValueChanged;
        _language.Values.ValueChanged += LanguageOnValueChanged;

        // Clicking in Mouse mode selects the button, so the selection is cleared again first.
        _playServicesButton.onClick.AddListener(() =>
        {
            if (InputModeChecker.InputMode == InputMode.Mouse)
            {
                ProcessInputChange(InputMode.Mouse);
            }
            if (GPGS.IsLogined)
            {
                GPGS.Logout();
                UpdatePlayServicesButton();
            }
            else
            {
                // The login result is ignored; the icon is refreshed either way.
                GPGS.Login(b => UpdatePlayServicesButton());
            }
        });
        _achievementsButton.onClick.AddListener(() =>
        {
            if (InputModeChecker.InputMode == InputMode.Mouse)
            {
                ProcessInputChange(InputMode.Mouse);
            }

            // Used only when not logged in, so achievements open after a successful login and
            // nothing happens on failure.
            Action<bool> callback = success =>
            {
                if (success)
                {
                    GPGS.ShowAchievements(null);
                }
            };
            
            if (GPGS.IsLogined)
            {
                GPGS.ShowAchievements(null);
            }
            else
            {
                GPGS.Login(callback);
            }
        });
        _creditsButton.onClick.AddListener(() =>
        {
            if (InputModeChecker.InputMode == InputMode.Mouse)
            {
                ProcessInputChange(InputMode.Mouse);
            }
            ScreenManager.Show<CreditsScreen>();
        });
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        _music.Values.ValueChanged -= MusicOnValueChanged;
        _sounds.Values.ValueChanged -= SoundsOnValueChanged;
        _language.Values.ValueChanged -= LanguageOnValueChanged;
    }
    #endregion

    #region BaseScreen
    public override void Show()
    {
        base.Show();

        // PlayerPrefs.GetInt returns 0 for a missing key, so unset options start at their first
        // entry.
        _music.Values.SetValue(PlayerPrefs.GetInt("Music"));
        _sounds.Values.SetValue(PlayerPrefs.GetInt("Sounds"));
        _buttonsSize.Values.SetValue(PlayerPrefs.GetInt("ButtonsSize"));
        _vibration.Values.SetValue(PlayerPrefs.GetInt("Vibration"));
        // The language index comes from the current language's position in the localization list
        // rather than from PlayerPrefs; Hide saves its Id string.
        _language.Values.SetValue(SimpleLocalization.Models.Sl.GetLanguages().IndexOf(SimpleLocalization.Models.Sl.CurrentLanguage));
        UpdatePlayServicesButton();
    }
    public override void Hide()
    {
        base.Hide();

        PlayerPrefs.SetInt("Music", _music.Values.Index);
        PlayerPrefs.SetInt("Sounds", _sounds.Values.Index);
        PlayerPrefs.SetInt("ButtonsSize", _buttonsSize.Values.Index);
        PlayerPrefs.SetInt("Vibration", _vibration.Values.Index);
        PlayerPrefs.SetString("Language", SimpleLocalization.Models.Sl.CurrentLanguage.Id);
        // Save writes the prefs to disk now instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }
    protected override void ProcessInputChange(InputMode mode)
    {
        // Only active OptionElements are found, since inactive children are skipped by default.
        OptionElement[] values = GetComponentsInChildren<OptionElement>();

        for (int i = 0; i < values.Length; i++)
        {
            values[i].Button.enabled = mode == InputMode.Keys;
        }
        if (mode == InputMode.Mouse)
        {
            EventSystem.current.SetSelectedGameObject(null);
        }
    }
    #endregion

    // PlayServices Button のアップデート
    private void UpdatePlayServicesButton()
    {
        Transform playServicesImage = _playServicesButton.transform.GetChild(0);
        if (playServicesImage == null)
        {
            return;
        }
        Image image = playServicesImage.GetComponent<Image>();
        if (image == null)
        {
            return;
        }
        // Full white when logged in, otherwise half grey at 0.75 alpha.
        image.color = GPGS.IsLogined ? Color.white : new Color(0.5f, 0.5f, 0.5f, 0.75f);
    }
    
    #region Event Handlers
    private void MusicOnValueChanged(int index)
    {
        // Index 1 turns music on; any other index, including 0, turns it off.
        MenuScene.Instance.SetMusic(index == 1);
    }
    private void SoundsOnValueChanged(int index)
    {
        MenuScene.Instance.SetSounds(index == 1);
    }
    private void LanguageOnValueChanged(int index)
    {
        SimpleLocalization.Models.Sl.ChangeLanguage(SimpleLocalization.Models.Sl.GetLanguages()[index].Id);

        // Each element is re-set to its current index, so whatever SetValue does with it runs
        // again under the new language.
        _music.Values.SetValue(_music.Values.Index);
        _sounds.Values.SetValue(_sounds.Values.Index);
        _buttonsSize.Values.SetValue(_buttonsSize.Values.Index);
        _vibration.Values.SetValue(_vibration.Values.Index);
    }
    #endregion
}
