/*
 * Boss behaviour built from slow ground attacks and two airborne patterns. A ground attack is a
 * random 4–8 second wait, the Ground Attack trigger, and a 1-second window at animator speed 0.15.
 * Once _attacksCount reaches 3, the next pass runs the hammer or weapon pattern instead, flips
 * _isHammer so the two alternate, and resets the count. Both patterns switch off the body collider
 * and all hit-zone colliders while they run and switch them back on at the end. Start also sets
 * the hero's IsAimingBlocked.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class FinalDemon : EnemyController
{
    /// <summary>
    /// Ground attacks since the last airborne pattern; reset to 0 after one runs.
    /// </summary>
    private int _attacksCount;
    private Collider2D _collider;
    [Space]
    [SerializeField] private ProjectileEmitter _projectileEmitter;
    /// <summary>
    /// Selects the next airborne pattern; the hammer comes first.
    /// </summary>
    private bool _isHammer = true;

    protected override void Start()
    {
        base.Start();
        _collider = GetComponent<Collider2D>();
        Game.Instance.Hero.IsAimingBlocked = true;
    }

    protected override IEnumerator ProcessLogic()
    {
        if (_target == null || _target.Health <= 0 || !_target.gameObject.activeSelf || Health <= 0 || (_hasLoopedAtack && IsLoopedAttack) || Game.Instance.DialogPanel.IsDialog || Game.Instance.GameOver)
        {
            yield break;
        }
        // A new step starts only from the stand state.
        if (!IsStandState)
        {
            yield break;
        }
        _targetDistance = Mathf.Abs(transform.position.x - _target.transform.position.x);
        if (_attacksCount >= 3)
        {
            yield return StartCoroutine(_isHammer ? DoUpHammer(8) : DoUpWeapon(8));
            _isHammer = !_isHammer;
            _attacksCount = 0;
            yield break;
        }
        yield return new WaitForSeconds(Random.Range(4f, 8f));
        if (Health <= 0)
        {
            yield break;
        }
        _animator.SetTrigger("Ground Attack Trigger");
        // 0.35 seconds into the attack, the animator runs at 0.15 speed for 1 second and then
        // returns to normal speed.
        yield return new WaitForSeconds(0.35f);
        _animator.speed = 0.15f;
        yield return new WaitForSeconds(1);
        _animator.speed = 1;
        _attacksCount++;
        yield return new WaitForSeconds(1);
    }

    protected override void Death()
    {
        Game.Instance.Invoke(() =>
        {
            Game.Instance.RemoveEnemy(this);
        }, 5);
    }

    private IEnumerator DoUpHammer(int loops)
    {
        _collider.enabled = false;
        SetHitZonesEnabled(false);
        _animator.SetBool("Up Hammer", true);
        // Moves to x=10 over 1 second, so the sweep starts from a known point.
        transform.DOMoveX(10, 1).SetEase(Ease.InOutSine);
        yield return new WaitForSeconds(1);
        // A relative -14 with Yoyo loops sweeps between x=10 and x=-4 at 2 seconds per leg, which
        // is 16 seconds of tween for 8 loops.
        var tween = transform.DOMoveX(-14, 2).SetRelative().SetEase(Ease.InOutSine).SetLoops(loops, LoopType.Yoyo);
        // The tween is paused during each 1-second attack, so only the random intervals advance
        // it. Subtracting just those intervals keeps this budget in step with the tween's 16
        // seconds.
        var time = 2f * loops;
        while (time > 0)
        {
            float rndTime = Random.Range(0.5f, 1.5f);
            time -= rndTime;
            yield return new WaitForSeconds(rndTime);
            tween.Pause();
            _animator.SetTrigger("Up Attack Trigger");
            yield return new WaitForSeconds(1);
            tween.Play();
        }
        _animator.SetBool("Up Hammer", false);
        // Returns to x=6, then restores collisions.
        transform.DOMoveX(6, 1).SetEase(Ease.InOutSine);
        _collider.enabled = true;
        SetHitZonesEnabled(true);
        yield return new WaitForSeconds(1);
    }

    private IEnumerator DoUpWeapon(int shots)
    {
        _collider.enabled = false;
        SetHitZonesEnabled(false);
        _animator.SetBool("Up Weapon", true);
        yield return new WaitForSeconds(1.5f);
        // Each shot waits 1 second, triggers the animation, then emits three times 0.1 seconds
        // apart, each at a random z angle from -20 to 40 degrees. 8 shots give 24 emissions.
        while (shots > 0)
        {
            yield return new WaitForSeconds(1);
            shots--;
            _animator.SetTrigger("Up Shot Trigger");
            yield return new WaitForSeconds(0.3f);
            _projectileEmitter.transform.eulerAngles = new Vector3(0, 0, Random.Range(-20f, 40f));
            _projectileEmitter.Emit();
            yield return new WaitForSeconds(0.1f);
            _projectileEmitter.transform.eulerAngles = new Vector3(0, 0, Random.Range(-20f, 40f));
            _projectileEmitter.Emit();
            yield return new WaitForSeconds(0.1f);
            _projectileEmitter.transform.eulerAngles = new Vector3(0, 0, Random.Range(-20f, 40f));
            _projectileEmitter.Emit();
            yield return new WaitForSeconds(1);
        }
        _animator.SetBool("Up Weapon", false);
        _collider.enabled = true;
        SetHitZonesEnabled(true);
        yield return new WaitForSeconds(1);
    }

    private void SetHitZonesEnabled(bool value)
    {
        // Passing true includes inactive children, so every HitZone is toggled.
        var hitZones = GetComponentsInChildren<HitZone>(true);
        for (int i = 0; i < hitZones.Length; i++)
        {
            hitZones[i].GetComponent<Collider>().enabled = value;
        }
    }
}
