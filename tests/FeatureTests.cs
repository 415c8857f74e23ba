/*
 * Drives whole scenes through the GameTest helpers. A test opens a scene and feeds Run a
 * newline-separated script of wait, click, hold, key and swipe commands. It then checks the
 * hierarchy, saved data, PlayerPrefs or the captured Output log. Tests that need progress write a
 * PlayerData through Save before opening a scene. Restart between Open calls begins a new run, so
 * anything checked afterwards has to come from disk or the cloud copy. Waits are seconds of game
 * time, sized so each screen finishes its transition before the next click.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleLocalization.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each part of the game, played as a player plays it: scenes from the player's builders, commands.
/// </summary>
public class FeatureTests : GameTest
{
    /// <summary>
    /// Builds progress with 1000 XP, the given ranks as Easy's levels in order, and an empty list
    /// for Normal. Ranks 3 and 2 show as A and B on the level icons.
    /// </summary>
    static PlayerData Ranked(params int[] easyRanks)
    {
        return new PlayerData { XpPoints = 1000, LevelRanks = new Dictionary<int, List<int>> { { 0, easyRanks.ToList() }, { 1, new List<int>() } } };
    }

    [Fact]
    public void BootShowsTheLogoThenTheTipThenTheMenu()
    {
        Open("First");
        // About two seconds in, the logo has faded almost fully in. 2.3 seconds later the tip is
        // past half opacity, and the menu loads within three more seconds.
        Program.Wait(2);
        Assert.True(Find<SpriteRenderer>("Logo").color.a > 0.9f);
        Program.Wait(2.3f);
        Assert.True(Find<SpriteRenderer>("Tip").color.a > 0.5f);
        WaitFor(() => Program.Scene == "Menu", 3);
    }

    [Fact]
    public void MainMenuAppliesTheSoundSettingsAndOpensTheDifficultiesAfterItsIntro()
    {
        // With Music stored as 1 and Sounds left unset, the mixer opens with the Music group at 0
        // dB and Sounds at -80 dB.
        PlayerPrefs.SetInt("Music", 1);
        Open("Menu");
        Run("wait 0.1");
        Assert.True(Scenes.Mixer.GetFloat("Music", out var music) && music == 0);
        Assert.True(Scenes.Mixer.GetFloat("Sounds", out var sounds) && sounds == -80);
        // Half a second in, the intro still keeps the Story button from taking clicks. After 2.5
        // seconds it does, which is why the menu tests wait 2.5 before their first click.
        Program.Wait(0.5f);
        Assert.False(Program.TakesClicks(Find<Button>("Story")));
        Run("wait 2\nclick Story\nwait 1");
        // The first mouse click is logged to analytics as Mouse input.
        Assert.Contains("Analytics: Input {Type: Mouse}", Output.ToString());
        Assert.True(ScreenManager.IsCurrent<DifficultyScreen>());
        var quit = false;
        // Exit ends the application, seen through the quitting event, so the handler is hooked
        // before the click.
        Application.quitting += () => quit = true;
        Run("click Back\nwait 1\nclick Exit");
        Assert.True(quit);
    }

    [Fact]
    public void DifficultiesShowProgressAndLocksAndLeadToTheLevels()
    {
        // Easy has three ranked levels and reads ALL, Normal has one entry and reads 2, and Hard,
        // with no entry, takes no clicks.
        Save(new PlayerData { LevelRanks = new Dictionary<int, List<int>> { { 0, new List<int> { 1, 2, 3 } }, { 1, new List<int> { 2 } } } });
        Open("Menu");
        Run("wait 2.5\nclick Story\nwait 1");
        Assert.Equal("EASY - ALL", Text("Easy"));
        Assert.Equal("NORMAL - 2", Text("Normal"));
        Assert.False(Program.TakesClicks(Find<Button>("Hard")));
        Run("click Normal\nwait 1");
        // Choosing Normal sets difficulty index 1 before the level list opens.
        Assert.Equal(1, App.CurrentDifficulty);
        Assert.True(ScreenManager.IsCurrent<LevelSelectScreen>());
    }

    [Fact]
    public void LevelSelectPagesByButtonsSwipesAndShoulderKeysAndStartsWithTheCartoons()
    {
        // With Easy's first two levels ranked, the list opens on the page with level 3, which has
        // no second level button. Prev, a left swipe and JoystickButton4 each turn the page.
        Save(Ranked(3, 2));
        Open("Menu");
        Run("wait 2.5\nclick Story\nwait 1\nclick Easy\nwait 1");
        Assert.Equal("3", Text("Level 1 Number"));
        Assert.Null(Find<Button>("Level 2"));
        Run("click Prev\nwait 0.5");
        Assert.Equal("A", Text("Level 1 Rank"));
        Assert.Equal("B", Text("Level 2 Rank"));
        Run("swipe left\nwait 0.5");
        Assert.Equal("3", Text("Level 1 Number"));
        Run("key JoystickButton4\nwait 0.5");
        Assert.Equal("A", Text("Level 1 Rank"));
        Run("click Back\nwait 1\nclick Normal\nwait 1");
        // Normal has no ranks, so its first level shows no rank corner, and picking it plays the
        // start cartoons.
        Assert.Null(Find<Image>("Level 1 Rank Corner"));
        Run("click Level 1");
        WaitFor(() => Program.Scene == "Start Cartoons", 2);
    }

    [Fact]
    public void UpgradesShowAMoveAndBuyItWithXpAndDemonstrateIt()
    {
        Save(Ranked());
        Open("Menu");
        Run("wait 2.5\nclick Story\nwait 1\nclick Easy\nwait 1\nclick Upgrades\nwait 1");
        Assert.Equal("Hero", Text("Header"));
        Assert.Equal("Life Amount 2", Text("Move 1 Label"));
        Assert.Equal("150", Text("Cost"));
        // Buying the first life upgrade for 150 leaves 1000 - 150 = 850 XP and raises its saved
        // level from 0 to 1.
        Run("click Buy\nwait 1");
        Assert.Equal(850, App.LoadPlayerData().XpPoints);
        Assert.Equal(1, App.LoadPlayerData().Upgrades[PlayerData.UpgradeLife]);
        // Selecting a move plays it on the preview hero: move 3 shows the SHOOT key and the
        // animator reaches Shoot.
        Run("click Move 3");
        Assert.Equal("SHOOT", Text("Move Keys"));
        var hero = Find<HeroController>();
        var animator = hero.GetComponent<Animator>();
        WaitFor(() => animator.currentStateName == "Shoot", 3);
        // Move 5, on the next page, is an in-air move: the hero rises, attacks in the air and
        // lands back at y = -2.
        Run("click Next\nwait 1\nclick Move 5");
        Assert.Equal(Sl.GetValue("In air"), Text("Move State"));
        WaitFor(() => hero.InAir && animator.currentStateName == "Attack", 3);
        WaitFor(() => !hero.InAir, 3);
        Assert.Equal(-2, hero.transform.position.y);
    }

    [Fact]
    public void OptionsCycleAndSaveTheLanguageSignInAndShowTheCredits()
    {
        Open("Menu");
        // One click on the language value moves to Russian, after which the music value shows the
        // translated Off rather than the English word.
        Run("wait 2.5\nclick Options\nwait 1\nclick Language Value\nwait 0.5");
        Assert.Equal("Russian", Sl.CurrentLanguage.Id);
        Assert.Equal(Sl.GetValue("Off"), Text("Music Value"));
        Assert.NotEqual("Off", Text("Music Value"));
        // Play Services signs in and turns its icon white, and Achievements then logs its request
        // to Output.
        Run("click Play Services\nwait 0.5\nclick Achievements");
        Assert.True(GPGS.IsLogined);
        Assert.Equal(Color.white, Find<Image>("Play Services Icon").color);
        Assert.Contains("GPGS: achievements", Output.ToString());
        Run("click Credits\nwait 1");
        Assert.True(ScreenManager.IsCurrent<CreditsScreen>());
        Run("click Back\nwait 1\nclick Back\nwait 1");
        Assert.True(ScreenManager.IsCurrent<MainScreen>());

        // After a restart the menu still uses Russian, so the choice was saved and not only held
        // in memory.
        Restart();
        Open("Menu");
        Assert.Equal("Russian", Sl.CurrentLanguage.Id);
    }

    [Fact]
    public void CartoonsAdvanceOnAClickJumpOrFireThenOpenTheLevel()
    {
        Open("Start Cartoons");
        // Frame 0 shows after 1.5 seconds and a click moves to frame 1. A jump and four fires pass
        // the remaining frames before the Game scene loads.
        Run("wait 1.5");
        Assert.Equal(Sl.GetValue("Start Cartoon 0"), Text("Dialog Text"));
        Run("click\nwait 1");
        Assert.Equal(Sl.GetValue("Start Cartoon 1"), Text("Dialog Text"));
        Run("hold Jump 0.1\nwait 1.5");
        for (var i = 0; i < 4; i++)
            Run("hold Fire 0.1\nwait 1.5");
        WaitFor(() => Program.Scene == "Game", 2);
    }

    [Fact]
    public void ALevelSendsFightersThatTheHeroWalksToAndHits()
    {
        Open("Game");
        Run("wait 1");
        // The opening dialog holds back the first fighter until Skip.
        Assert.Equal(Sl.GetValue("Dialog Start 0"), Text("Dialog Text"));
        Assert.Null(Find<Fighter>());
        Run("click Skip\nwait 1");
        var fighter = Find<Fighter>();
        Assert.True(Find<MusicPlayer>().IsPlaying);
        Assert.True(Find<Background>().transform.childCount > 0);
        // A second of walking right takes the hero past x = 2.
        Run("hold Horizontal 1");
        var hero = Game.Instance.Hero;
        Assert.True(hero.transform.position.x > 2);
        // Attacks repeat until the first hit lands, which starts a combo, fills the energy bar and
        // records one enemy hit at once.
        WaitFor(() =>
        {
            Run("hold Attack 0.1\nwait 0.2");
            return fighter.Health < fighter.MaxHealth;
        }, 10);
        Assert.True(Game.Instance.StyleCalculator.Combo > 0);
        Assert.True(Find<Image>("Energy Bar").fillAmount > 0);
        Assert.Equal(1, App.CachedPlayerData.HitsAtOnce);

        // The camera stays with the hero as he walks on, and the next wave waits for him at its range (centre 30, 20 wide).
        WaitFor(() =>
        {
            foreach (var enemy in Object.FindObjectsOfType<Fighter>())
                enemy.Damage(5, Vector2.zero, false, true);
            return Find<Fighter>() == null;
        }, 10);
        // Three seconds of walking leave the hero short of x = 20, the left edge of the next
        // range, with the camera centred on him and no fighter yet. Walking into the range brings
        // a fighter, and the camera is then ahead of the hero by at most 5 × 16/9 ≈ 8.9 units.
        Run("hold Horizontal 3\nwait 1");
        Assert.InRange(hero.transform.position.x, 12, 19.9f);
        Assert.Equal(hero.transform.position.x, Camera.main.transform.position.x, 0);
        Assert.Null(Find<Fighter>());
        Run("hold Horizontal 1.5\nwait 1");
        Assert.NotNull(Find<Fighter>());
        Assert.InRange(Camera.main.transform.position.x - hero.transform.position.x, 0, 5 * 16f / 9);
    }

    [Fact]
    public void TheBossSweepsItsHammerAndFiresVolleysWhileItsBarAndTheAntennaFollow()
    {
        // Difficulty 0, level 2 holds the boss, which starts near x = 6.
        Open("Game", 0, 2);
        Run("wait 1\nclick Skip\nwait 1");
        var demon = Find<FinalDemon>();
        Assert.Equal(6, demon.transform.position.x, 1);
        // With the hero moved far left to x = -9, a 3-point hit shows the boss bar at 0.9 in the
        // text from Program.Look.
        Game.Instance.Hero.transform.position = new Vector3(-9, 0);
        demon.Damage(3, Vector2.zero, false, true);
        Run("wait 0.1");
        Assert.Contains("Bar Boss Health: 0.9", Program.Look());
        // The pattern is traced in order: the Beep audio, the demon past x = 9.9, a sweep back
        // past 0, the Up Shot Trigger state and a projectile below x = 6.
        var beep = Find<AudioSource>("Beep");
        WaitFor(() => beep.isPlaying, 3);
        WaitFor(() => demon.transform.position.x > 9.9f, 60);
        WaitFor(() => demon.transform.position.x < 0, 10);
        var state = demon.GetComponent<Animator>();
        WaitFor(() => state.currentStateName == "Up Shot Trigger", 90);
        WaitFor(() => Find<Projectile>() != null && Find<Projectile>().transform.position.x < 6, 2);
    }

    [Fact]
    public void PauseStopsTimeAndAttacksAppliesOptionsAndResumes()
    {
        Open("Game");
        Run("wait 1\nclick Skip");
        var hero = Game.Instance.Hero;
        // Escape is pressed once a fighter is within 1.6 units ahead of the hero.
        WaitFor(() => Find<Fighter>() != null && Find<Fighter>().transform.position.x - hero.transform.position.x < 1.6f, 5);
        Run("key Escape");
        // While paused, Time.time stands still through the held Attack and wait, the hero does not
        // attack and the fighter keeps full health.
        Assert.Equal(0, Time.timeScale);
        var time = Time.time;
        Run("hold Attack 0.1\nwait 1");
        Assert.Equal(time, Time.time);
        Assert.NotEqual("Attack", hero.GetComponent<Animator>().currentStateName);
        Assert.Equal(Find<Fighter>().MaxHealth, Find<Fighter>().Health);
        // Turning Sounds on in the pause window brings the Sounds group to 0 dB. Resuming saves
        // the value in PlayerPrefs and in PlayerPrefs.json under DataPath.
        Run("click\nclick Sounds Value\nwait 0.5");
        Assert.True(Scenes.Mixer.GetFloat("Sounds", out var sounds) && sounds == 0);
        Run("click Resume\nwait 1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, PlayerPrefs.GetInt("Sounds"));
        Assert.Contains("\"Sounds\":1", File.ReadAllText(Path.Combine(DataPath, "PlayerPrefs.json")));
        Run("key Escape\nwait 0.5");
        // The window's sound, faded out as it hid, plays at its own volume on the next show.
        Assert.Equal(1, Find<AudioSource>("Pause Window Audio").volume);
        // Restart reloads the Game scene, counted as a second "Scene Game" line in Output, and
        // leaves time running.
        Run("click Restart\nwait 2");
        Assert.Equal(2, Output.ToString().Split("Scene Game").Length - 1);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ACompletedLevelShowsTheResultsSavesThemAndGoesOn()
    {
        Open("Game");
        Run("wait 1\nclick Skip\nwait 1");
        // Each pass damages every fighter and walks on until the closing dialog appears.
        WaitFor(() =>
        {
            foreach (var fighter in Object.FindObjectsOfType<Fighter>())
                fighter.Damage(5, Vector2.zero, false, true);
            Run("hold Horizontal 0.5");
            return Game.Instance.DialogPanel.IsDialog;
        }, 60);
        Run("wait 1\nclick Skip");
        WaitFor(() => Find<CompletedWindow>() != null, 3);
        Run("wait 3");
        // No style level was reached, so the style ranks lowest.
        Assert.Equal("D", Text("Style Value"));
        var data = App.LoadPlayerData();
        // The result is saved as one rank for Easy's first level, and the XP line ends with the
        // new total in brackets.
        Assert.Single(data.LevelRanks[0]);
        Assert.EndsWith("(" + data.XpPoints + ")</size>", Text("XP Value"));
        // Next Level moves to level index 1 and loads the Game scene a second time.
        Run("click Next Level\nwait 1.5");
        Assert.Equal(1, App.CurrentGameLevel);
        Assert.Equal(2, Output.ToString().Split("Scene Game").Length - 1);
    }

    [Fact]
    public void DefeatOffersOneReviveByVideoThenOnlyRestartAndExit()
    {
        Open("Game");
        Run("wait 1\nclick Skip\nwait 0.5");
        var hero = Game.Instance.Hero;
        // 100 damage defeats the hero. The first defeat offers Video, which restores full health
        // and closes the window.
        hero.Damage(100, Vector2.zero, false, true);
        WaitFor(() => Find<DefeatedWindow>() != null, 3);
        Run("wait 1\nclick Video\nwait 1");
        Assert.Equal(hero.MaxHealth, hero.Health);
        Assert.False(Game.Instance.GameOver);
        Assert.Null(Find<DefeatedWindow>());
        // A second defeat shows no Video button, only the tip, and Exit returns to the menu.
        hero.Damage(100, Vector2.zero, false, true);
        WaitFor(() => Find<DefeatedWindow>() != null, 3);
        Run("wait 1");
        Assert.Null(Find<Button>("Video"));
        Assert.Equal(Sl.GetValue("Defeat Tip"), Text("Defeated Text"));
        Run("click Exit\nwait 1.5");
        Assert.Equal("Menu", Program.Scene);
    }

    [Fact]
    public void SavedProgressIsRepairedAndKeptAcrossRuns()
    {
        Directory.CreateDirectory(DataPath);
        var file = Path.Combine(DataPath, "PlayerData.json");
        // A file holding only XpPoints is repaired on Init: XP stays 70, WeaponsCount gets 1, and
        // the repaired data is written back.
        File.WriteAllText(file, "{\"XpPoints\": 70}");
        App.Init();
        Assert.Equal(70, App.CachedPlayerData.XpPoints);
        Assert.Equal(1, App.CachedPlayerData.WeaponsCount);
        Assert.Contains("\"WeaponsCount\": 1", File.ReadAllText(file));

        // A rank saved before the restart is read back after it, with the life upgrade still at 0.
        // Signing in here keeps Play Services on for the runs that follow.
        var data = App.LoadPlayerData();
        data.LevelRanks[0].Add(2);
        App.SavePlayerData(data);
        Restart();
        Open("Menu");
        Run("wait 2.5\nclick Options\nwait 1\nclick Play Services\nwait 0.5");
        Assert.Equal(new List<int> { 2 }, App.CachedPlayerData.LevelRanks[0]);
        Assert.Equal(0, App.CachedPlayerData.Upgrades[PlayerData.UpgradeLife]);

        // Signed in, the next run's menu puts the progress into the cloud, and a run after the file is lost takes it back.
        Restart();
        Open("Menu");
        Run("wait 2.5");
        Restart();
        File.Delete(file);
        Open("Menu");
        Run("wait 2.5");
        Assert.Equal("Progress loaded from the cloud", Text("Sync Text"));
        Assert.Equal(new List<int> { 2 }, App.LoadPlayerData().LevelRanks[0]);
        Assert.Equal(70, App.LoadPlayerData().XpPoints);
    }

    [Fact]
    public void ComboRecordsAreKeptAndReportedOnlyWhenBeaten()
    {
        Open("Game");
        Run("wait 1\nclick Skip");
        var style = Game.Instance.StyleCalculator;
        // Five combos and a clear record MaxCombo 5 and report 10% achievement progress. A later
        // one-combo run leaves the record at 5.
        for (var i = 0; i < 5; i++)
            style.AddCombo();
        style.ClearCombo();
        Assert.Equal(5, App.LoadPlayerData().MaxCombo);
        Assert.Contains("GPGS: progress of achievement_max_combo is 10%", Output.ToString());
        style.AddCombo();
        style.ClearCombo();
        Assert.Equal(5, App.LoadPlayerData().MaxCombo);
    }

    [Fact]
    public void KeysTakeFocusAndHideTheCursorWhileTheMouseGivesThemBack()
    {
        Open("Menu");
        // A Jump press switches to keys: the cursor hides, the raycaster is disabled and Story
        // gets focus.
        Run("wait 2.5\nhold Jump 0.1");
        Assert.Equal(InputMode.Keys, InputModeChecker.InputMode);
        Assert.False(Cursor.visible);
        Assert.False(Find<GraphicRaycaster>().enabled);
        Assert.Equal("Story", EventSystem.current.currentSelectedGameObject.name);
        // Down moves focus from Story to Options. Up and Submit then open the difficulties, where
        // Down lands on Normal and the Back button stands at 90° about y.
        Run("hold -Vertical 0.1");
        Assert.Equal("Options", EventSystem.current.currentSelectedGameObject.name);
        Run("hold Vertical 0.1\nhold Submit 0.1\nwait 1\nhold -Vertical 0.1");
        Assert.Equal("Normal", EventSystem.current.currentSelectedGameObject.name);
        Assert.Equal(90, Find<Button>("Back").transform.localEulerAngles.y, 1);
        // Cancel goes back, and a mouse click restores mouse mode, shows the cursor and clears the
        // focus.
        Run("hold Cancel 0.1\nwait 1\nclick Options\nwait 1");
        Assert.Equal(InputMode.Mouse, InputModeChecker.InputMode);
        Assert.True(Cursor.visible);
        Assert.Null(EventSystem.current.currentSelectedGameObject);
        Assert.True(ScreenManager.IsCurrent<OptionsScreen>());
    }
}
