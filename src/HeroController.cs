using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The player's hero: keys from input and the gamepad (or the upgrade screen's demo) become walking
/// and animator triggers; hits earn style points and fill the energy that the special attack spends.
/// </summary>
public class HeroController : BasePersonController
{
    private bool _lastAttack;
    private bool _lastSpecial;
    private bool _lastJump;
    private bool _lastShoot;
    private int _lastWeaponIndex = -1;
    private float _energy;

    [SerializeField] private float _speed = 4;
    [SerializeField] private GameObject[] _weapons;
    [SerializeField] private Transform _gun;
    [SerializeField] private float _aimAngle = 30;
    [SerializeField] private float _energyPerDamage = 0.15f;

    public event UnityAction<float> EnergyChange;

    public bool LeftKey { get; set; }
    public bool RightKey { get; set; }
    public bool AttackKey { get; set; }
    public bool SpecialKey { get; set; }
    public bool JumpKey { get; set; }
    public bool ShootKey { get; set; }
    public bool IsAimingBlocked { get; set; }

    public override float MaxHealth
    {
        get
        {
            App.CachedPlayerData.Upgrades.TryGetValue(PlayerData.UpgradeLife, out var level);
            return base.MaxHealth + level;
        }
    }

    protected override void Update()
    {
        base.Update();
        var game = Game.Instance;
        if (game != null)
        {
            var pad = game.Gamepad;
            var on = !game.GameOver && !game.DialogPanel.IsDialog;
            LeftKey = on && (Input.GetAxis("Horizontal") < 0 || pad.Left.IsHolded);
            RightKey = on && (Input.GetAxis("Horizontal") > 0 || pad.Right.IsHolded);
            AttackKey = on && (Input.GetButton("Attack") || pad.Attack.IsHolded);
            SpecialKey = on && (Input.GetButton("Special") || pad.Special.IsHolded);
            JumpKey = on && (Input.GetButton("Jump") || pad.Jump.IsHolded);
            ShootKey = on && (Input.GetButton("Fire") || pad.Shoot.IsHolded);
            var aim = IsAimingBlocked ? 0 : Input.GetAxis("Vertical") * _aimAngle;
            _gun.localEulerAngles = new Vector3(0, 0, IsRight ? aim : -aim);
        }

        // Nothing answers the keys while dead or held by a looped attack.
        var free = Health > 0 && LoopedDamageIndex == 0;
        var lying = _animator.GetCurrentAnimatorStateInfo(0).IsTag("Lying");
        var walking = free && LeftKey != RightKey;
        if (walking && IsStandState && !InAir)
            IsRight = RightKey;
        Walk(walking, _speed);
        if (Pressed(AttackKey, ref _lastAttack) && free && !lying)
            _animator.SetTrigger("Attack");
        if (Pressed(SpecialKey, ref _lastSpecial) && free && !lying && (game == null || _energy >= 1))
        {
            if (game != null)
                SetEnergy(0);
            _animator.SetTrigger("Special");
        }
        // Jumping up from a knockdown is the Standup upgrade (always shown in the menu's demo).
        var canStandup = game == null || App.CachedPlayerData.Upgrades.TryGetValue(PlayerData.UpgradeStandup, out var standup) && standup > 0;
        if (Pressed(JumpKey, ref _lastJump) && free && (!lying || canStandup))
            _animator.SetTrigger("Jump");
        if (Pressed(ShootKey, ref _lastShoot) && free && !lying)
            _animator.SetTrigger("Shoot");
    }

    /// <summary>
    /// Shows the weapon of that index only; its hit elements are the live ones.
    /// </summary>
    public void SetWeapon(int index)
    {
        for (var i = 0; i < _weapons.Length; i++)
            _weapons[i].SetActive(i == index);
    }

    /// <summary>
    /// Style points and a combo for a hit, doubled when the weapon differs from the last hit's; the
    /// damage also fills the energy.
    /// </summary>
    public void SetHitStylePoints(float damage, int weaponIndex)
    {
        if (Game.Instance == null)
            return;
        var switched = _lastWeaponIndex >= 0 && weaponIndex != _lastWeaponIndex;
        _lastWeaponIndex = weaponIndex;
        Game.Instance.StyleCalculator.AddPoints(switched ? damage * 2 : damage);
        Game.Instance.StyleCalculator.AddCombo();
        SetEnergy(_energy + damage * _energyPerDamage);
    }

    private void SetEnergy(float energy)
    {
        _energy = Mathf.Clamp01(energy);
        EnergyChange?.Invoke(_energy);
    }

    private static bool Pressed(bool key, ref bool last)
    {
        var pressed = key && !last;
        last = key;
        return pressed;
    }
}
