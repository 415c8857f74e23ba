/*
 * Holds a player's saved progress: experience, weapon count, play time, per-level ranks, upgrade
 * levels keyed by the name constants, kill counts and combo records. CheckProperties fills
 * defaults into fields that are zero or null, as after loading data that lacks them, and returns
 * whether anything changed so the caller knows to save.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PlayerData
{
    /// <summary>
    /// Each value is a key in Upgrades, so changing a string leaves entries saved under the old key
    /// unmatched.
    /// </summary>
    public const string UpgradeLife = "Life Amount";
    public const string UpgradeStandup = "Standup";
    public const string UpgradeGunDamage = "Gun Damage";
    public const string UpgradeGunCharge = "Gun Charge";

    public const string UpgradeSwordDamage = "Sword Damage";
    public const string UpgradeSwordAttack = "Sword Attack";
    public const string UpgradeSwordRunAttack = "Sword Run Attack";
    public const string UpgradeSwordSpecialAttack = "Sword Special Attack";
    public const string UpgradeSwordAirAttack = "Sword Air Attack";
    public const string UpgradeSwordAirSpecialAttack = "Sword Air Special Attack";
    public const string UpgradeSwordChargeAttack = "Sword Charge Attack";

    public const string UpgradeHammerDamage = "Hammer Damage";
    public const string UpgradeHammerAttack = "Hammer Attack";
    public const string UpgradeHammerRunAttack = "Hammer Run Attack";
    public const string UpgradeHammerSpecialAttack = "Hammer Special Attack";
    public const string UpgradeHammerAirAttack = "Hammer Air Attack";
    public const string UpgradeHammerAirSpecialAttack = "Hammer Air Special Attack";
    public const string UpgradeHammerChargeAttack = "Hammer Charge Attack";

    public const string UpgradeScytheDamage = "Scythe Damage";
    public const string UpgradeScytheAttack = "Scythe Attack";
    public const string UpgradeScytheRunAttack = "Scythe Run Attack";
    public const string UpgradeScytheSpecialAttack = "Scythe Special Attack";
    public const string UpgradeScytheAirAttack = "Scythe Air Attack";
    public const string UpgradeScytheAirSpecialAttack = "Scythe Air Special Attack";
    public const string UpgradeScytheChargeAttack = "Scythe Charge Attack";

    public int XpPoints { get; set; }
    public int WeaponsCount { get; set; }
    public bool IsEnergyActive { get; set; }
    public int PlayedTime { get; set; }
    /// <summary>
    /// CheckProperties seeds keys 0 and 1 with empty lists.
    /// </summary>
    public Dictionary<int, List<int>> LevelRanks { get; set; }
    public Dictionary<string, int> Upgrades { get; set; }
    public Dictionary<int, int> DemonsKilled { get; set; }

    public int MaxCombo { get; set; }
    public int HitsAtOnce { get; set; }
    public int EnergyAttacks { get; set; }

    /// <summary>
    /// Each field is checked on its own, so data missing only DemonsKilled gets just that
    /// dictionary and keeps everything else.
    /// </summary>
    public bool CheckProperties()
    {
        bool save = false;

        // Zero counts as unset and becomes one; any other value is kept.
        if (WeaponsCount == 0)
        {
            WeaponsCount = 1;
            save = true;
        }

        if (LevelRanks == null)
        {
            LevelRanks = new Dictionary<int, List<int>>()
            {
                {0, new List<int>()},
                {1, new List<int>()},
            };
            save = true;
        }

        // Only a null dictionary is rebuilt; an existing one that lacks some of these keys is not
        // topped up.
        if (Upgrades == null)
        {
            // One entry per upgrade constant above, all 25 starting at level 0.
            Upgrades = new Dictionary<string, int>()
            {
                {UpgradeLife, 0},
                {UpgradeStandup, 0},
                {UpgradeGunDamage, 0},
                {UpgradeGunCharge, 0},

                {UpgradeSwordDamage, 0},
                {UpgradeSwordAttack, 0},
                {UpgradeSwordRunAttack, 0},
                {UpgradeSwordSpecialAttack, 0},
                {UpgradeSwordAirAttack, 0},
                {UpgradeSwordAirSpecialAttack, 0},
                {UpgradeSwordChargeAttack, 0},

                {UpgradeHammerDamage, 0},
                {UpgradeHammerAttack, 0},
                {UpgradeHammerRunAttack, 0},
                {UpgradeHammerSpecialAttack, 0},
                {UpgradeHammerAirAttack, 0},
                {UpgradeHammerAirSpecialAttack, 0},
                {UpgradeHammerChargeAttack, 0},

                {UpgradeScytheDamage, 0},
                {UpgradeScytheAttack, 0},
                {UpgradeScytheRunAttack, 0},
                {UpgradeScytheSpecialAttack, 0},
                {UpgradeScytheAirAttack, 0},
                {UpgradeScytheAirSpecialAttack, 0},
                {UpgradeScytheChargeAttack, 0},
            };
            save = true;
        }

        if (DemonsKilled == null)
        {
            // Starts empty; no keys are seeded here.
            DemonsKilled = new Dictionary<int, int>();
            save = true;
        }

        return save;
    }
}
