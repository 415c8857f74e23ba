/*
 * A screen whose back button returns to the options screen.
 */
using UnityEngine;

public class CreditsScreen : BaseScreen
{
    protected override void Awake()
    {
        base.Awake();

        _backButton.onClick.AddListener(ScreenManager.Show<OptionsScreen>);
    }
}
