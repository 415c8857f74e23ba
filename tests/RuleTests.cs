/*
 * Checks single rules, mostly by calling game objects directly after Play has opened a level and
 * skipped its dialogs. The rules covered are result scoring, the style meter, damage outcomes,
 * cloud sync, option values, level locks, swipes, camera zones, dialog queues and the revive
 * button. Several tests set state by hand, such as Input.touches, the camera zone or
 * RewardedAds.IsReady. They then let time pass with Run so the game's own updates react.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules that the game rests on, with their branches and error paths.
/// </summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// A level whose opening dialogs have been skipped.
    /// </summary>
    static void Play(int difficulty = 0, int level = 0)
    {
        // Difficulty and level pass straight to Open. The waits let the dialog appear before Skip
        // and close after it.
        Open("Game", difficulty, level);
        Run("wait 1\nclick Skip\nwait 1");
    }

    [Fact]
    public void ResultsCountTheDamageTakenKeepTheBestRankAddXpAndUnlockTheNextDifficulty()
    {
        Save(new PlayerData { XpPoints = 100, LevelRanks = new Dictionary<int, List<int>> { { 0, new List<int>() }, { 1, new List<int> { 1, 1, 3 } } } });
        // The NORMAL boss level again: damage thresholds 7, 5, 1, 0; rank points 300, 450, 600, 900.
        Play(1, 2);
        // 2 damage is above the threshold of 1 and within 5, giving rank B and 450 points, so XP
        // goes from 100 to 550. The stored rank 3 beats B, so it is kept and no Record shows.
        // Finishing adds an empty list for the next difficulty.
        Game.Instance.Hero.Damage(2, Vector2.zero, false, true);
        var demon = Find<FinalDemon>();
        WaitFor(() =>
        {
            // The demon is hit only while its object still exists.
            if (demon != null)
                demon.Damage(5, Vector2.zero, false, true);
            return Find<CompletedWindow>() != null;
        }, 10);
        Run("wait 4");
        Assert.Equal("B", Text("Damage Value"));
        Assert.Null(Find<Text>("Record"));
        var data = App.LoadPlayerData();
        Assert.Equal(new List<int> { 1, 1, 3 }, data.LevelRanks[1]);
        Assert.Empty(data.LevelRanks[2]);
        Assert.Equal(550, data.XpPoints);
        Run("click Next Level");
        // Next Level after the last level leads to the final cartoons.
        WaitFor(() => Program.Scene == "Final Cartoons", 2);
    }

    [Fact]
    public void StyleRisesOneLevelAHitFallsBackAsItDecaysAndGivesTheLevelMostPlayed()
    {
        Play();
        var style = Game.Instance.StyleCalculator;
        // 9 points stay at level -1 and one more reaches level 0. Adding 1000 at once then climbs
        // only one level, to 1.
        style.AddPoints(9);
        Assert.Equal(-1, style.CurrentLevel);
        style.AddPoints(1);
        Assert.Equal(0, style.CurrentLevel);
        style.AddPoints(1000);
        Assert.Equal(1, style.CurrentLevel);
        Run("wait 3");
        Assert.Equal(2, style.GetFinalLevel(1));
        Assert.Equal(4, style.GetFinalLevel(10));
        // After a clear, 10 and then 25 points step up to level 1, which decays back to 0 over
        // time. With points disabled, 1000 more changes nothing.
        style.ClearPoints();
        Assert.Equal(-1, style.CurrentLevel);
        style.AddPoints(10);
        style.AddPoints(25);
        Assert.Equal(1, style.CurrentLevel);
        WaitFor(() => style.CurrentLevel == 0, 20);
        style.IsPointsEnabled = false;
        style.AddPoints(1000);
        Assert.Equal(0, style.CurrentLevel);
    }

    [Fact]
    public void DamageIsBlockedOrKickedBackByTheStateAndFloorsAtMinusOne()
    {
        Play(0, 2);
        var demon = Find<FinalDemon>();
        // In Ground Attack Trigger the demon kicks back a hit and loses no health.
        demon.GetComponent<Animator>().Play("Ground Attack Trigger");
        Run("wait 0.1");
        Assert.Equal(DamageResult.Kickback, demon.Damage(5, Vector2.zero, false, true));
        Assert.Equal(demon.MaxHealth, demon.Health);

        Play();
        WaitFor(() => Find<Fighter>() != null, 3);
        var fighter = Find<Fighter>();
        var animator = fighter.GetComponent<Animator>();
        // A fighter in Combo 2 blocks. After Play(0), a 5-point hit from (3, 1) lands, leaves
        // Health at -1 rather than lower and sets IsRight to false.
        animator.Play("Combo 2");
        Run("wait 0.1");
        Assert.Equal(DamageResult.Block, fighter.Damage(5, Vector2.zero, false, true));
        Assert.Equal(fighter.MaxHealth, fighter.Health);

        animator.Play(0);
        Run("wait 0.1");
        Assert.Equal(DamageResult.Hit, fighter.Damage(5, new Vector2(3, 1), false, true));
        Assert.Equal(-1, fighter.Health);
        Assert.False(fighter.IsRight);
        // Further damage keeps Health at -1, and the fighter plays Death and is destroyed.
        fighter.Damage(5, Vector2.zero, false, true);
        Assert.Equal(-1, fighter.Health);
        Run("wait 0.1");
        Assert.Equal("Death", animator.currentStateName);
        WaitFor(() => fighter == null, 5);
    }

    [Fact]
    public void CloudSyncFailsSignedOutTakesMoreProgressAndOtherwiseUploads()
    {
        App.Init();
        // Signed out, sync fails. Once signed in with only local data, the cloud is ignored and
        // the local copy with 0 XP is uploaded.
        Assert.Equal(CloudSyncResult.Fail, App.SyncPlayerDataWithCloud());
        GPGS.Login(null);
        Assert.Equal(CloudSyncResult.IgnoreCloudSave, App.SyncPlayerDataWithCloud());
        Assert.Equal(0, JsonSerializer.Deserialize<PlayerData>(GPGS.CloudData).XpPoints);

        // A cloud copy with more progress, 300 XP and a rank, is taken when the menu opens, and
        // the sync panel shows. Once both match, sync ignores the cloud again.
        var cloud = new PlayerData { XpPoints = 300 };
        cloud.CheckProperties();
        cloud.LevelRanks[0].Add(3);
        GPGS.CloudData = JsonSerializer.Serialize(cloud);
        Open("Menu");
        Run("wait 2.5");
        Assert.True(Find<Image>("Sync Panel") != null);
        Assert.Equal(300, App.LoadPlayerData().XpPoints);
        Assert.Equal(CloudSyncResult.IgnoreCloudSave, App.SyncPlayerDataWithCloud());
    }

    [Fact]
    public void OptionValuesWrapOnClicksAndClampWhenSet()
    {
        Open("Menu");
        Run("wait 2.5\nclick Options\nwait 1");
        var values = Find<ButtonValues>("Buttons Size Value");
        var changes = new List<int>();
        values.ValueChanged += changes.Add;
        // Three clicks wrap through the values as 1, 2, 0. SetValue clamps 7 to the last value,
        // Large, and -2 to index 0.
        Run("click Buttons Size Value\nclick Buttons Size Value\nclick Buttons Size Value");
        Assert.Equal(new List<int> { 1, 2, 0 }, changes);
        values.SetValue(7);
        Assert.Equal("Large", values.Value);
        values.SetValue(-2);
        Assert.Equal(0, values.Index);
    }

    [Fact]
    public void LevelIconsLockALevelPastTheCurrentOne()
    {
        Open("Menu");
        Run("wait 2.5\nclick Story\nwait 1\nclick Easy\nwait 1");
        // With no progress, Easy's level 2 is locked and shows no number.
        Assert.False(Program.TakesClicks(Find<Button>("Level 2")));
        Assert.Null(Find<Text>("Level 2 Number"));
    }

    [Fact]
    public void SwipesGoTheWayTheTouchMovedOnlyWhenFarAndFastEnough()
    {
        Open("Menu");
        var swipes = new List<SwipeDirection>();
        SwipeChecker.Swipe += swipes.Add;
        Run("swipe up");
        Assert.Equal(new List<SwipeDirection> { SwipeDirection.Up }, swipes);

        // A touch that moves 90 pixels in 0.1 second and then reaches 400 pixels 1.2 seconds later
        // adds no swipe. Neither step is both far and fast enough.
        Input.touches = new[] { new Touch { position = Vector2.zero, phase = TouchPhase.Began } };
        Run("wait 0.1");
        Input.touches = new[] { new Touch { position = new Vector2(90, 0), phase = TouchPhase.Moved } };
        Run("wait 1.1");
        Input.touches = new[] { new Touch { position = new Vector2(400, 0), phase = TouchPhase.Moved } };
        Run("wait 0.1");
        Assert.Single(swipes);
    }

    [Fact]
    public void TheHeroStaysInTheWaveAndTheCameraFollowsHimWithinItsZone()
    {
        Play();
        var camera = Game.Instance.CameraFollow;
        // A zone 10 wide pulls the hero, placed at x = 50, back to 10 and puts the camera at 5.
        // With an empty zone the camera reaches the hero at 10.
        camera.Zone = new Rect(0, camera.transform.position.y, 10, 0);
        Game.Instance.Hero.transform.position = new Vector3(50, 0);
        Run("wait 2");
        Assert.Equal(10, Game.Instance.Hero.transform.position.x, 2);
        Assert.Equal(5, camera.transform.position.x, 2);
        camera.Zone = new Rect(0, 0, 0, 0);
        Run("wait 2");
        Assert.Equal(10, camera.transform.position.x, 0);
    }

    [Fact]
    public void DialogsQueueInOrderAndCallBackOnceWhenHidden()
    {
        Play();
        var panel = Game.Instance.DialogPanel;
        var hidden = 0;
        // The two dialogs show in order, each moved on by Next. The hero does not walk while they
        // show, and the callback runs once after the last.
        panel.AddDialogs(new List<Dialog> { new Dialog("Hero", "Dialog Start 0", false), new Dialog("Boss", "Dialog Boss 0", false) }, () => hidden++);
        Run("wait 1");
        Assert.Equal(SimpleLocalization.Models.Sl.GetValue("Dialog Start 0"), Text("Dialog Text"));
        Run("click Next\nwait 1");
        Assert.Equal(SimpleLocalization.Models.Sl.GetValue("Dialog Boss 0"), Text("Dialog Text"));
        Run("hold Horizontal 0.5");
        Assert.Equal(0, Game.Instance.Hero.transform.position.x);
        Run("click Next\nwait 1");
        Assert.False(panel.IsDialog);
        Assert.Equal(1, hidden);
    }

    [Fact]
    public void WithoutAReadyVideoTheReviveButtonIsGreyed()
    {
        // With no video ready, the revive button takes no clicks and is tinted grey.
        RewardedAds.IsReady = false;
        Play();
        Game.Instance.Hero.Damage(100, Vector2.zero, false, true);
        WaitFor(() => Find<DefeatedWindow>() != null, 3);
        Run("wait 1");
        Assert.False(Program.TakesClicks(Find<Button>("Video")));
        Assert.Equal(Color.gray, Find<Image>("Video").color);
    }
}
