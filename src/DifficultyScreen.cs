/*
 * Difficulty picker that labels each level button from the cached player data and, on click,
 * stores the chosen difficulty and opens level selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyScreen : BaseScreen
{
    private Button[] _buttons;
    [SerializeField] private Transform _levels;
    private string[] _strings = new string[] { "EASY", "NORMAL", "HARD" };

    #region Unity
    protected override void Awake()
    {
        base.Awake();

        _backButton.onClick.AddListener(ScreenManager.Show<MainScreen>);
        _buttons = _levels.GetComponentsInChildren<Button>();
    }
    #endregion

    #region BaseScreen
    public override void Show()
    {
        base.Show();

        PlayerData data = App.CachedPlayerData;

        for (int i = 0; i < _buttons.Length; i++)
        {
            // Copies i so each lambda keeps its own index rather than the shared loop variable.
            int index = i;
            _buttons[i].onClick.AddListener(() =>
            {
                App.CurrentDifficulty = index;
                ScreenManager.Show<LevelSelectScreen>();
            });
            // A difficulty without ranks stays disabled. One with ranks shows its next level: 4
            // ranked of 10 gives the localized HARD followed by " - 5", and ALL appears when every
            // level is ranked. CurrentDifficulty ends as the last such index.
            if (data.LevelRanks.ContainsKey(i))
            {
                App.CurrentDifficulty = i;
                if (data.LevelRanks[i].Count == App.GetCurrentGameLevels().Count)
                {
                    _buttons[i].GetComponent<Text>().text = SimpleLocalization.Models.Sl.GetValue(_strings[i]) + " - " + SimpleLocalization.Models.Sl.GetValue("ALL");
                }
                else
                {
                    _buttons[i].GetComponent<Text>().text = SimpleLocalization.Models.Sl.GetValue(_strings[i]) + " - " + (data.LevelRanks[i].Count + 1).ToString("D");
                }
            }
            else
            {
                _buttons[i].interactable = false;
            }
        }

    }
    public override void Hide()
    {
        base.Hide();

        for (int i = 0; i < _buttons.Length; i++)
        {
            // Listeners are added on every Show, so they are cleared here to avoid stacking
            // duplicates.
            _buttons[i].onClick.RemoveAllListeners();
        }
    }
    #endregion
}
