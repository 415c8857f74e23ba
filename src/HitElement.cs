/*
 * Each frame, finds hit zones in a sphere around this object and applies the owner's attack once
 * to each opposing person since the last enable. A person may be grabbed into a looped or animated
 * attack, which ends that frame's scan; otherwise it is damaged, and kickback, style points,
 * achievement, particles and sound follow from the result.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Наносит урон объектам в заданной зоне.
/// </summary>
public class HitElement : MonoBehaviour
{
    public BasePersonController OwnerPerson { get; private set; }

    [SerializeField] float _radius = 1;
    [SerializeField] float _damage = 1;
    [SerializeField] bool _usePersonDirection = true;
    [SerializeField] int _weaponIndex;
    [SerializeField] Vector2 _push;
    [SerializeField] bool _groundBounce;
    [SerializeField] bool _ignoreKickback;
    [SerializeField] bool _ignoreAntena;
    [SerializeField] ParticleSystem _particles;
    [SerializeField] AudioSource _audio;
    [SerializeField] int _loopedAttackIndex;
    [SerializeField] bool _reversedLoopedAttack;
    [SerializeField] int _animatedAttackIndex;
    [SerializeField] float _animatedAttackDistance;

    /// <summary>
    /// Persons already handled since OnEnable; this keeps one swing from hitting the same person
    /// every frame.
    /// </summary>
    readonly List<BasePersonController> _persons = new List<BasePersonController>();
    float _pitch = 1;
    Collider[] _colliders;
    float _lastTime;


    protected virtual void Awake()
    {
        OwnerPerson = transform.GetComponentInParent<BasePersonController>();
        if (_audio != null)
            _pitch = _audio.pitch;
    }

    protected virtual void Update()
    {
        // Z is dropped, so the sphere is centred at z = 0 whatever this object's depth.
        _colliders = Physics.OverlapSphere(new Vector3(transform.position.x, transform.position.y), _radius);

        for (var i = 0; i < _colliders.Length; i++)
        {
            var zone = _colliders[i].GetComponent<HitZone>();
            // A person at Health -1 or below is skipped entirely, one at 0 can still take plain
            // damage, and both grab branches below need Health above 0.
            if (zone == null || zone.Person == null || zone.Person.IsPlayer == OwnerPerson.IsPlayer || _persons.Contains(zone.Person) || zone.Person.Health <= -1)
                continue;
            if (_ignoreAntena && zone.GetComponentInParent<Antena>() != null)
                continue;

            // Recorded before any branch, so a grab, kickback or block also counts as this swing's
            // hit on that person.
            _persons.Add(zone.Person);

            // Ловим анимированную атаку, если она включена
            if (_loopedAttackIndex > 0 && zone.Person.Health > 0 && zone.Person.GetComponent<Antena>() == null && zone.Person.LoopedDamageIndex == 0)
            {
                // Grabs only persons without an Antena and not already in a looped attack; the
                // owner slides to the target's X in 0.1 s, and the return stops the scan.
                zone.Person.LoopedDamage(OwnerPerson, _loopedAttackIndex, _reversedLoopedAttack ? !OwnerPerson.IsRight : OwnerPerson.IsRight, 6);
                OwnerPerson.IsLoopedAttack = true;

                DOTween.Kill(OwnerPerson.transform);
                OwnerPerson.transform.DOMoveX(zone.Person.transform.position.x, 0.1f).SetEase(Ease.OutExpo);
                return;
            }

            // Запускаем заданную атаку
            if (_animatedAttackIndex > 0 && zone.Person.Health > 0)
            {
                OwnerPerson.AnimatedAttack(zone.Person, _animatedAttackIndex, _animatedAttackDistance);
                return;
            }

            // Получаем ущерб
            var result = zone.Person.Damage(_damage, _push, _groundBounce, _usePersonDirection ? OwnerPerson.IsRight : transform.position.x > OwnerPerson.transform.position.x, _weaponIndex);

            // After a kickback nothing else runs: no style points, particles or sound.
            if (result == DamageResult.Kickback)
            {
                if (!_ignoreKickback && _usePersonDirection)
                    OwnerPerson.Kickback();

                return;
            }
            var owner = OwnerPerson.GetComponent<HeroController>();
            if (owner != null)
            {
                owner.SetHitStylePoints(_damage, _weaponIndex);

                // Reports when this swing's hit count beats the cached record, for example a
                // fourth person hit against a record of 3.
                if (_persons.Count > App.CachedPlayerData.HitsAtOnce)
                    App.ReportAchievement(AchievementType.HitAtOnce, _persons.Count, false);
            }
            if (result == DamageResult.Block)
                return;

            if (_particles != null)
            {
                _particles.transform.position = _colliders[i].bounds.center - new Vector3(0, 0, 1);
                _particles.Play();
            }
            // Sounds play at least 0.016 s apart, so several hits in one frame sound once, each
            // pitched within ±10 % of the original.
            if (_audio != null && Time.time - _lastTime >= 0.016f)
            {
                _audio.pitch = _pitch * Random.Range(0.9f, 1.1f);
                _audio.PlayOneShot(_audio.clip);

                _lastTime = Time.time;
            }
        }
    }

    protected virtual void OnEnable()
    {
        _persons.Clear();
    }

    protected virtual void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(new Vector3(transform.position.x, transform.position.y), _radius);
    }
}
