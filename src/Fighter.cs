/*
 * Melee enemy behaviour. Each pass of ProcessLogic either walks toward the target until it is
 * within attack range, or waits a random delay and fires one of four random combos. Update keeps
 * the fighter inside a horizontal band and switches its collider off while an animator state
 * tagged Animated plays.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class Fighter : EnemyController
{
    private Collider2D _collider;
    /// <summary>
    /// Half-width of the allowed x band. Update clamps x to [-_zone, _zone], so with 8 an x of 9.5
    /// becomes 8.
    /// </summary>
    [SerializeField] private float _zone = 8;

    protected override void Awake()
    {
        base.Awake();
        _collider = GetComponent<Collider2D>();
    }

    protected override void Update()
    {
        base.Update();
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, -_zone, _zone), transform.position.y, transform.position.z);
        // The collider is off while layer 0 plays a state tagged Animated and is on otherwise.
        _collider.enabled = !_animator.GetCurrentAnimatorStateInfo(0).IsTag("Animated");
    }

    protected override void Death()
    {
        // Removal from the game is deferred by 4 seconds.
        Game.Instance.Invoke(() =>
        {
            Game.Instance.RemoveEnemy(this);
        }, 4);
    }

    protected override IEnumerator ProcessLogic()
    {
        // Any of these conditions stops walking and ends the pass without attacking.
        if (_target == null || _target.Health <= 0 || !_target.gameObject.activeSelf || Health <= 0 || (_hasLoopedAtack && IsLoopedAttack) || Game.Instance.DialogPanel.IsDialog || Game.Instance.GameOver)
        {
            _animator.SetBool("Forward", false);
            yield break;
        }
        _targetDistance = Mathf.Abs(transform.position.x - _target.transform.position.x);
        if (_targetDistance > _attackRange)
        {
            IsRight = _target.transform.position.x > transform.position.x;
            _animator.SetBool("Forward", true);
            yield break;
        }
        _animator.SetBool("Forward", false);
        yield return new WaitForSeconds(Random.Range(_attackMinDelay, _attackMaxDelay));
        // The distance is measured again after the random wait because the target may have left
        // range meanwhile.
        _targetDistance = Mathf.Abs(transform.position.x - _target.transform.position.x);
        if (_targetDistance > _attackRange)
        {
            yield break;
        }
        if (Health <= 0)
        {
            yield break;
        }
        IsRight = _target.transform.position.x > transform.position.x;
        _animator.SetTrigger("Attack Trigger");
        // The integer Random.Range excludes the upper bound, so combo is 1 to 4, selecting trigger
        // Combo 1 through Combo 4.
        int combo = Random.Range(1, 5);
        _animator.SetTrigger("Combo " + combo);
        // Combo 4 waits until airborne, then tweens over 1 second to 2 units short of the target.
        // Example: target at x=5 and fighter on its left (IsRight true) gives x=3.
        if (combo == 4)
        {
            while (!InAir)
            {
                yield return new WaitForEndOfFrame();
            }
            IsRight = _target.transform.position.x > transform.position.x;
            transform.DOMoveX(_target.transform.position.x + (IsRight ? -2 : 2), 1);
        }
        yield return new WaitForSeconds(1);
        // After the fixed second, the fighter waits for the stand state and then for the
        // after-attack delay before the pass ends.
        while (!IsStandState)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(_afterAttackDelay);
    }
}
