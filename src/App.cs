using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using SimpleLocalization.Models;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The records that are reported as achievements.
/// </summary>
public enum AchievementType { MaxCombo, HitAtOnce }

/// <summary>
/// What a sync with the cloud save did: took the cloud data, kept the local data, or could not run.
/// </summary>
public enum CloudSyncResult { SaveFromCloud, IgnoreCloudSave, Fail }

/// <summary>
/// The game's shared state and data: the chosen difficulty and level, the saved player data, the
/// levels of each difficulty, the upgrade pages, achievements, ads and the cloud save.
/// </summary>
public static class App
{
    private const string PlayerDataFileName = "PlayerData.json";
    private const string LanguageKey = "Language";

    private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions { WriteIndented = true };
    private static readonly Dictionary<int, List<GameLevel>> _gameLevels = new Dictionary<int, List<GameLevel>>();

    private static readonly GameAchievement _maxComboAchievement = new GameAchievement("achievement_max_combo", 50);
    private static readonly GameAchievement _hitsAtOnceAchievement = new GameAchievement("achievement_hits_at_once", 5);

    private static bool _isInitialized;
    private static PlayerData _cachedPlayerData;

    /// <summary>
    /// 0 EASY, 1 NORMAL, 2 HARD.
    /// </summary>
    public static int CurrentDifficulty { get; set; }

    /// <summary>
    /// Index of the level played in the current difficulty.
    /// </summary>
    public static int CurrentGameLevel { get; set; }

    /// <summary>
    /// How many times the current level was started since it was chosen.
    /// </summary>
    public static int LevelAtempts { get; set; }

    /// <summary>
    /// The last loaded or saved player data. Changes go through LoadPlayerData and SavePlayerData.
    /// </summary>
    public static PlayerData CachedPlayerData
    {
        get
        {
            // A scene started without the boot scene still finds the data.
            if (_cachedPlayerData == null)
            {
                Init();
            }
            return _cachedPlayerData;
        }
        private set { _cachedPlayerData = value; }
    }

    /// <summary>
    /// One page per entry: the hero's own upgrades first, then one page per weapon in the order
    /// they are unlocked.
    /// </summary>
    public static List<MovesList> Moves { get; } = CreateMoves();

    private static string PlayerDataPath
    {
        get { return Path.Combine(Application.persistentDataPath, PlayerDataFileName); }
    }

    /// <summary>
    /// Runs once per process: loads the player data and applies the saved language.
    /// </summary>
    public static void Init()
    {
        if (_isInitialized)
        {
            return;
        }
        _isInitialized = true;

        var data = ReadPlayerData(out bool repaired);
        CachedPlayerData = data;
        if (repaired)
        {
            SavePlayerData(data);
        }

        if (PlayerPrefs.HasKey(LanguageKey))
        {
            Sl.ChangeLanguage(PlayerPrefs.GetString(LanguageKey));
        }
    }

    #region Player data

    /// <summary>
    /// Returns a fresh copy of the saved data, or new data when nothing is saved; either is
    /// repaired before it is returned.
    /// </summary>
    public static PlayerData LoadPlayerData()
    {
        return ReadPlayerData(out _);
    }

    /// <summary>
    /// Writes the data to its file and makes it the cached data.
    /// </summary>
    public static void SavePlayerData(PlayerData data)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(PlayerDataPath, JsonSerializer.Serialize(data, _jsonOptions));
        CachedPlayerData = data;
    }

    private static PlayerData ReadPlayerData(out bool repaired)
    {
        PlayerData data = null;
        if (File.Exists(PlayerDataPath))
        {
            data = JsonSerializer.Deserialize<PlayerData>(File.ReadAllText(PlayerDataPath), _jsonOptions);
        }

        if (data == null)
        {
            data = new PlayerData();
        }

        repaired = data.CheckProperties();
        return data;
    }

    #endregion

    #region Levels

    /// <summary>
    /// The levels of the current difficulty, built once per difficulty.
    /// </summary>
    public static List<GameLevel> GetCurrentGameLevels()
    {
        if (!_gameLevels.TryGetValue(CurrentDifficulty, out List<GameLevel> levels))
        {
            levels = CreateGameLevels(Mathf.Clamp(CurrentDifficulty, 0, 2));
            _gameLevels[CurrentDifficulty] = levels;
        }
        return levels;
    }

    private static List<GameLevel> CreateGameLevels(int difficulty)
    {
        var levels = new List<GameLevel>();

        // Level 1: two waves of fighters, opened and closed by the hero's words.
        var level = new GameLevel();
        level.Background = 0;
        level.Waves.Add(CreateFighterWave(1 + difficulty, true));
        level.Waves.Add(CreateFighterWave(2 + difficulty, false));
        level.Waves[0].Dialogs.Add(new Dialog("Hero", "Dialog Start 0"));
        level.Waves[0].Dialogs.Add(new Dialog("Hero", "Dialog Start 1"));
        level.EndDialogs.Add(new Dialog("Hero", "Dialog End 0"));
        SetRanks(level, difficulty, 0, 15 + 10 * CountEnemies(level), 5 + difficulty, 3 + difficulty);
        levels.Add(level);

        // Level 2: two waves, the second guarded by an antenna.
        level = new GameLevel();
        level.Background = 1;
        level.Waves.Add(CreateFighterWave(2 + difficulty, false));
        level.Waves.Add(CreateFighterWave(2 + difficulty, true));
        level.Waves[1].HasAntena = true;
        SetRanks(level, difficulty, 1, 25 + 10 * CountEnemies(level), 5 + difficulty, 3 + difficulty);
        levels.Add(level);

        // Level 3: the boss, standing in the arena with an antenna, after a talk.
        level = new GameLevel();
        level.Background = 1;
        level.MusicIndex = 1;
        var wave = new Wave();
        wave.InstantElement = new WaveElement(0, EnemyType.FinalDemon, true);
        wave.UseInstantElementPosition = true;
        wave.InstantElementPosition = 6;
        wave.BossHealthIcon = 0;
        wave.HasAntena = true;
        wave.Dialogs.Add(new Dialog("Boss", "Dialog Boss 0"));
        wave.Dialogs.Add(new Dialog("Hero", "Dialog Boss 1"));
        wave.Dialogs.Add(new Dialog("Boss", "Dialog Boss 2"));
        level.Waves.Add(wave);
        SetRanks(level, difficulty, 2, 60 + 15 * difficulty, 6 + difficulty, 4 + difficulty);
        levels.Add(level);

        return levels;
    }

    /// <summary>
    /// Fighters coming in over 2 seconds, from alternate sides.
    /// </summary>
    private static Wave CreateFighterWave(int count, bool firstFromRight)
    {
        var wave = new Wave();
        for (int i = 0; i < count; i++)
        {
            float delay = count > 1 ? 2f * i / (count - 1) : 0;
            bool fromRight = i % 2 == 0 ? firstFromRight : !firstFromRight;
            wave.Elements.Add(new WaveElement(delay, EnemyType.Fighter, fromRight));
        }
        return wave;
    }

    private static int CountEnemies(GameLevel level)
    {
        int count = 0;
        for (int i = 0; i < level.Waves.Count; i++)
        {
            count += level.Waves[i].Elements.Count;
            if (level.Waves[i].InstantElement != null)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Fills the rank data. A time or damage rank is the number of thresholds that the result is
    /// at or under, so the thresholds fall; the points rise with the level's rank 0..3.
    /// </summary>
    private static void SetRanks(GameLevel level, int difficulty, int levelIndex, int bestTime, int damage, int goodDamage)
    {
        level.RankTimes = new int[] { bestTime * 4, bestTime * 5 / 2, bestTime * 3 / 2, bestTime };
        // The best damage rank asks for a level without a hit taken.
        level.RankDamages = new int[] { damage, goodDamage, 1, 0 };
        // A hard fight leaves less time to build style, so harder difficulties get one level more.
        level.StyleRankBonus = difficulty == 0 ? 0 : 1;

        int points = (100 + 50 * levelIndex) * (2 + difficulty) / 2;
        level.RankPoints = new int[] { points, points * 3 / 2 / 5 * 5, points * 2, points * 3 };
    }

    #endregion

    #region Moves

    /// <summary>
    /// "" for moves made on the ground; otherwise a localization key of the state.
    /// </summary>
    public static string GetDescription(MoveState state)
    {
        switch (state)
        {
            case MoveState.InAir:
                return "In air";
            case MoveState.Lying:
                return "Lying";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// English words; UpgradeScreen translates Hold, or, LEFT and RIGHT, while the button names stay
    /// as they are.
    /// </summary>
    public static string GetDescription(MoveButton button)
    {
        switch (button)
        {
            case MoveButton.Forward:
                return "LEFT or RIGHT";
            case MoveButton.Attack:
                return "ATTACK";
            case MoveButton.HoldAttack:
                return "Hold ATTACK";
            case MoveButton.Special:
                return "SPECIAL";
            case MoveButton.Shoot:
                return "SHOOT";
            case MoveButton.HoldShot:
                return "Hold SHOOT";
            case MoveButton.Standup:
                return "JUMP";
            default:
                return string.Empty;
        }
    }

    private static List<MovesList> CreateMoves()
    {
        var hero = new MovesList("Hero", 0, new Move[]
        {
            new Move("Life Amount", PlayerData.UpgradeLife, MoveState.Ground, true, new MoveLevel[]
            {
                new MoveLevel(150, new MoveButton[0]),
                new MoveLevel(300, new MoveButton[0]),
                new MoveLevel(600, new MoveButton[0]),
            }),
            new Move("Standup", PlayerData.UpgradeStandup, MoveState.Lying, false, new MoveLevel[]
            {
                new MoveLevel(150, new MoveButton[] { MoveButton.Standup }),
            }),
            new Move("Gun Damage", PlayerData.UpgradeGunDamage, MoveState.Ground, true, new MoveLevel[]
            {
                new MoveLevel(100, new MoveButton[] { MoveButton.Shoot }),
                new MoveLevel(250, new MoveButton[] { MoveButton.Shoot }),
                new MoveLevel(500, new MoveButton[] { MoveButton.Shoot }),
            }),
            new Move("Gun Charge", PlayerData.UpgradeGunCharge, MoveState.Ground, false, new MoveLevel[]
            {
                new MoveLevel(200, new MoveButton[] { MoveButton.HoldShot }),
            }),
        });

        return new List<MovesList>
        {
            hero,
            CreateWeaponMoves("Sword", 0, 1f, PlayerData.UpgradeSwordDamage, PlayerData.UpgradeSwordAttack,
                PlayerData.UpgradeSwordRunAttack, PlayerData.UpgradeSwordSpecialAttack, PlayerData.UpgradeSwordAirAttack,
                PlayerData.UpgradeSwordAirSpecialAttack, PlayerData.UpgradeSwordChargeAttack),
            CreateWeaponMoves("Hammer", 1, 1.2f, PlayerData.UpgradeHammerDamage, PlayerData.UpgradeHammerAttack,
                PlayerData.UpgradeHammerRunAttack, PlayerData.UpgradeHammerSpecialAttack, PlayerData.UpgradeHammerAirAttack,
                PlayerData.UpgradeHammerAirSpecialAttack, PlayerData.UpgradeHammerChargeAttack),
            CreateWeaponMoves("Scythe", 2, 1.5f, PlayerData.UpgradeScytheDamage, PlayerData.UpgradeScytheAttack,
                PlayerData.UpgradeScytheRunAttack, PlayerData.UpgradeScytheSpecialAttack, PlayerData.UpgradeScytheAirAttack,
                PlayerData.UpgradeScytheAirSpecialAttack, PlayerData.UpgradeScytheChargeAttack),
        };
    }

    /// <summary>
    /// The same moves for every weapon; later weapons cost more by costFactor.
    /// </summary>
    private static MovesList CreateWeaponMoves(string name, int weaponIndex, float costFactor, string damage, string attack,
        string runAttack, string specialAttack, string airAttack, string airSpecialAttack, string chargeAttack)
    {
        return new MovesList(name, weaponIndex, new Move[]
        {
            new Move("Damage", damage, MoveState.Ground, true, new MoveLevel[]
            {
                new MoveLevel(Cost(100, costFactor), new MoveButton[] { MoveButton.Attack, MoveButton.Attack, MoveButton.Attack }),
                new MoveLevel(Cost(250, costFactor), new MoveButton[] { MoveButton.Attack, MoveButton.Attack, MoveButton.Attack }),
                new MoveLevel(Cost(500, costFactor), new MoveButton[] { MoveButton.Attack, MoveButton.Attack, MoveButton.Attack }),
            }),
            new Move("Attack", attack, MoveState.Ground, true, new MoveLevel[]
            {
                new MoveLevel(Cost(150, costFactor), new MoveButton[] { MoveButton.Attack, MoveButton.Attack, MoveButton.Attack, MoveButton.Attack }),
                new MoveLevel(Cost(300, costFactor), new MoveButton[] { MoveButton.Attack, MoveButton.Attack, MoveButton.Attack, MoveButton.Attack, MoveButton.Attack }),
            }),
            new Move("Run Attack", runAttack, MoveState.Ground, false, new MoveLevel[]
            {
                new MoveLevel(Cost(150, costFactor), new MoveButton[] { MoveButton.Forward, MoveButton.Attack }),
            }),
            new Move("Special Attack", specialAttack, MoveState.Ground, true, new MoveLevel[]
            {
                new MoveLevel(Cost(200, costFactor), new MoveButton[] { MoveButton.Special }),
                new MoveLevel(Cost(400, costFactor), new MoveButton[] { MoveButton.Special }),
            }),
            new Move("Air Attack", airAttack, MoveState.InAir, true, new MoveLevel[]
            {
                new MoveLevel(Cost(150, costFactor), new MoveButton[] { MoveButton.Attack, MoveButton.Attack }),
                new MoveLevel(Cost(300, costFactor), new MoveButton[] { MoveButton.Attack, MoveButton.Attack, MoveButton.Attack }),
            }),
            new Move("Air Special Attack", airSpecialAttack, MoveState.InAir, false, new MoveLevel[]
            {
                new MoveLevel(Cost(250, costFactor), new MoveButton[] { MoveButton.Special }),
            }),
            new Move("Charge Attack", chargeAttack, MoveState.Ground, false, new MoveLevel[]
            {
                new MoveLevel(Cost(300, costFactor), new MoveButton[] { MoveButton.HoldAttack }),
            }),
        });
    }

    /// <summary>
    /// Rounded to tens.
    /// </summary>
    private static int Cost(int cost, float factor)
    {
        return Mathf.RoundToInt(cost * factor / 10f) * 10;
    }

    #endregion

    #region Services

    public static bool IsRewardedReady()
    {
        return RewardedAds.IsReady;
    }

    /// <summary>
    /// Shows a rewarded video when one is ready; onRewarded runs once it has been watched.
    /// </summary>
    public static void ShowRewarded(UnityAction onRewarded)
    {
        RewardedAds.Show(() =>
        {
            if (onRewarded != null)
            {
                onRewarded();
            }
        });
    }

    /// <summary>
    /// Keeps the record in the player data when value beats it (with increment, value is added to
    /// it), saves, and reports the record's progress to the play services.
    /// </summary>
    public static void ReportAchievement(AchievementType type, int value, bool increment)
    {
        var data = LoadPlayerData();
        int record = type == AchievementType.MaxCombo ? data.MaxCombo : data.HitsAtOnce;
        int newRecord = increment ? record + value : value;
        if (newRecord <= record)
        {
            return;
        }

        if (type == AchievementType.MaxCombo)
        {
            data.MaxCombo = newRecord;
        }
        else
        {
            data.HitsAtOnce = newRecord;
        }
        SavePlayerData(data);

        var achievement = type == AchievementType.MaxCombo ? _maxComboAchievement : _hitsAtOnceAchievement;
        GPGS.ReportProgress(achievement.Id, achievement.GetProgress(newRecord));
    }

    /// <summary>
    /// Takes the cloud save when it holds more progress than the local data; otherwise puts the
    /// local data into the cloud slot.
    /// </summary>
    public static CloudSyncResult SyncPlayerDataWithCloud()
    {
        if (!GPGS.IsLogined)
        {
            return CloudSyncResult.Fail;
        }

        var local = LoadPlayerData();
        if (GPGS.CloudData != null)
        {
            var cloud = JsonSerializer.Deserialize<PlayerData>(GPGS.CloudData, _jsonOptions);
            cloud.CheckProperties();
            if (IsMoreProgress(cloud, local))
            {
                SavePlayerData(cloud);
                return CloudSyncResult.SaveFromCloud;
            }
        }

        GPGS.CloudData = JsonSerializer.Serialize(local, _jsonOptions);
        return CloudSyncResult.IgnoreCloudSave;
    }

    /// <summary>
    /// Ranked levels over all difficulties count first, XP breaks a tie.
    /// </summary>
    private static bool IsMoreProgress(PlayerData data, PlayerData other)
    {
        int levels = CountRankedLevels(data);
        int otherLevels = CountRankedLevels(other);
        if (levels != otherLevels)
        {
            return levels > otherLevels;
        }
        return data.XpPoints > other.XpPoints;
    }

    private static int CountRankedLevels(PlayerData data)
    {
        int count = 0;
        foreach (var ranks in data.LevelRanks.Values)
        {
            if (ranks != null)
            {
                count += ranks.Count;
            }
        }
        return count;
    }

    #endregion
}
