using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// What a hit did: a plain hit, a block, or a kickback that bounces the attacker.
/// </summary>
public enum DamageResult { Hit, Block, Kickback }

/// <summary>
/// A fighting person: health, facing, jumps, the hits it takes and the looped and animated attacks.
/// </summary>
public class BasePersonController : MonoBehaviour
{
    private float _health;
    private bool _isDead;
    private float _groundY;
    private float _jumpMoveSpeed;
    private bool _jumpTimeScaleIndependent;
    private Tweener _jumpTween;
    private Tweener _pushTween;
    protected Animator _animator;

    [SerializeField] private float _maxHealth = 3;
    [SerializeField] private bool _isPlayer;
    [SerializeField] private float _pelvisHeight = 1;
    [SerializeField] private Transform _look;
    [SerializeField] private bool _isRight = true;
    [SerializeField] private bool _isStatic;
    [SerializeField] private float _pushTime = 0.3f;
    [SerializeField] private float _kickbackDistance = 1;
    [SerializeField] private float _loopedDamage = 0.1f;
    [SerializeField] private float _fallSpeed = 10;

    public event UnityAction<float> HealthChange;

    public float Health
    {
        get { return _health; }
        set
        {
            _health = value;
            // Health given back (a revive) gets the person up again.
            if (_isDead && value > 0)
            {
                _isDead = false;
                _animator.Play(0);
            }
            HealthChange?.Invoke(value);
        }
    }

    public virtual float MaxHealth { get { return _maxHealth; } }
    public bool IsPlayer { get { return _isPlayer; } }
    public float PelvisHeight { get { return _pelvisHeight; } }
    public bool InAir { get; private set; }
    public bool IsStandState { get { return _animator.GetCurrentAnimatorStateInfo(0).IsTag("Stand"); } }
    public bool IsLoopedAttack { get; set; }
    public int LoopedDamageIndex { get; private set; }

    /// <summary>
    /// Facing turns the look child, so the root transform and its particles stay unmirrored.
    /// </summary>
    public bool IsRight
    {
        get { return _isRight; }
        set
        {
            _isRight = value;
            if (_look != null)
                _look.localEulerAngles = new Vector3(0, value ? 0 : 180, 0);
        }
    }

    protected virtual void Awake()
    {
        _animator = GetComponent<Animator>();
        _groundY = transform.localPosition.y;
        IsRight = _isRight;
        Health = MaxHealth;
    }

    protected virtual void Update()
    {
        if (!InAir)
            return;
        if (_jumpTween != null && _jumpTween.IsPlaying())
        {
            var deltaTime = _jumpTimeScaleIndependent ? Time.unscaledDeltaTime : Time.deltaTime;
            transform.position += new Vector3((IsRight ? _jumpMoveSpeed : -_jumpMoveSpeed) * deltaTime, 0);
            return;
        }
        // A jump that ended or was killed above the ground falls back down to it.
        var position = transform.localPosition;
        position.y = Mathf.Max(position.y - _fallSpeed * Time.deltaTime, _groundY);
        transform.localPosition = position;
        InAir = position.y > _groundY;
    }

    /// <summary>
    /// Walks along x while standing on the ground, showing the "Walk" state meanwhile.
    /// </summary>
    protected void Walk(bool walking, float speed)
    {
        var state = _animator.GetCurrentAnimatorStateInfo(0);
        if (walking && state.IsTag("Stand") && !InAir)
        {
            transform.position += new Vector3((IsRight ? speed : -speed) * Time.deltaTime, 0);
            if (!state.IsName("Walk"))
                _animator.Play("Walk");
        }
        else if (state.IsName("Walk"))
        {
            _animator.Play(0);
        }
    }

    public virtual DamageResult Damage(float damage, Vector2 push, bool groundBounce, bool isRightAttack, int weaponIndex = -1)
    {
        var state = _animator.GetCurrentAnimatorStateInfo(0);
        if (state.IsTag("Kickback"))
            return DamageResult.Kickback;
        if (state.IsTag("Block"))
            return DamageResult.Block;

        // A body can be hit until -1, below which hits pass it by.
        var wasDead = _isDead;
        Health = Mathf.Max(Health - damage, -1);
        if (_isStatic)
        {
            if (Health > 0)
                _animator.SetTrigger("Hit");
        }
        else
        {
            IsRight = !isRightAttack;
            // The push is a speed held for _pushTime.
            Push((isRightAttack ? push.x : -push.x) * _pushTime);
            // A push upwards (or into the ground) knocks down; a body already lying stays down.
            var knockdown = push.y > 0 || groundBounce;
            if (knockdown)
                Jump(push.y + (groundBounce ? 1 : 0), 0.25f, 0, false, Ease.OutQuad);
            if (Health > 0 && (knockdown || !state.IsTag("Lying")))
                _animator.SetTrigger(knockdown ? "Knockdown" : "Hit");
        }
        CheckDeath(wasDead);
        return DamageResult.Hit;
    }

    protected virtual void Death() { }

    /// <summary>
    /// The attacker's hit bounced off a kickback: it staggers back.
    /// </summary>
    public void Kickback()
    {
        Push(IsRight ? -_kickbackDistance : _kickbackDistance);
        _animator.SetTrigger("Hit");
    }

    public void Jump(float height, float duration, float moveSpeed, bool timeScaleIndependent, Ease ease)
    {
        if (!InAir)
            _groundY = transform.localPosition.y;
        if (_jumpTween != null)
            _jumpTween.Kill();
        InAir = true;
        _jumpMoveSpeed = moveSpeed;
        _jumpTimeScaleIndependent = timeScaleIndependent;
        _jumpTween = transform.DOLocalMoveY(height, duration).SetRelative().SetEase(ease).SetLoops(2, LoopType.Yoyo).SetUpdate(timeScaleIndependent);
    }

    /// <summary>
    /// Held by the attacker's looped attack: hurt once per pass of it, then let go and knocked down.
    /// </summary>
    public void LoopedDamage(BasePersonController attacker, int index, bool isRight, int loops)
    {
        LoopedDamageIndex = index;
        IsRight = !isRight;
        _animator.SetTrigger("Looped Damage " + index);
        attacker._animator.SetTrigger("Looped Attack " + index);
        StartCoroutine(DoLoopedDamage(attacker, index, isRight, loops));
    }

    private IEnumerator DoLoopedDamage(BasePersonController attacker, int index, bool isRight, int loops)
    {
        yield return null;
        var attack = "Looped Attack " + index;
        var pass = Mathf.Max(attacker._animator.GetCurrentAnimatorStateInfo(0).length, 0.1f);
        // The hold ends early once the attacker is hurt out of its attack or either one dies.
        for (var i = 0; i < loops && Health > 0 && attacker != null && attacker.Health > 0 && attacker._animator.GetCurrentAnimatorStateInfo(0).IsName(attack); i++)
        {
            yield return new WaitForSeconds(pass);
            var wasDead = _isDead;
            Health = Mathf.Max(Health - attacker._loopedDamage, -1);
            CheckDeath(wasDead);
        }
        LoopedDamageIndex = 0;
        if (attacker != null)
        {
            attacker.IsLoopedAttack = false;
            if (attacker._animator.GetCurrentAnimatorStateInfo(0).IsName(attack))
                attacker._animator.Play(0);
        }
        if (Health > 0)
        {
            Push(isRight ? 1 : -1);
            Jump(0.5f, 0.25f, 0, false, Ease.OutQuad);
            _animator.SetTrigger("Knockdown");
        }
    }

    /// <summary>
    /// Grabs the target into a scripted attack: placed at distance in front, both animators told.
    /// </summary>
    public void AnimatedAttack(BasePersonController target, int index, float distance)
    {
        target.transform.position = new Vector3(transform.position.x + (IsRight ? distance : -distance), target.transform.position.y, target.transform.position.z);
        target.IsRight = !IsRight;
        _animator.SetTrigger("Animated Attack " + index);
        target._animator.SetTrigger("Animated Damage " + index);
    }

    private void Push(float distance)
    {
        if (distance == 0)
            return;
        if (_pushTween != null)
            _pushTween.Kill();
        _pushTween = transform.DOMoveX(distance, _pushTime).SetRelative().SetEase(Ease.OutCubic);
    }

    private void CheckDeath(bool wasDead)
    {
        if (wasDead || Health > 0)
            return;
        _isDead = true;
        _animator.SetTrigger("Death");
        Death();
    }
}
