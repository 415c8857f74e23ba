/*
 * Reusable projectile. Launch resets its per-flight state, detaches it and applies launch velocity
 * and spin. Impact runs at most once per flight, whether a collision, a trigger or dropping below
 * y=0 comes first. It damages each person in range once, plays effects, and after a delay
 * deactivates the object and reattaches it to its launcher.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Collider), typeof(Rigidbody))]
public class Projectile : MonoBehaviour
{
    /// <summary>
    /// People already damaged by this flight, so a person with several hit zones is hit once;
    /// cleared in Launch.
    /// </summary>
    private List<BasePersonController> _persons = new List<BasePersonController>();
    private Rigidbody _rigidbody;
    private bool _impacted;
    /// <summary>
    /// Transform to reattach to after impact, set by Launch.
    /// </summary>
    private Transform _parent;

    [SerializeField] private GameObject _shell;
    [SerializeField] private ParticleSystem _impactParticle;
    [SerializeField] private AudioSource _impactAudio;
    [SerializeField] private bool _autoAim;
    [SerializeField] private Vector2 _velocity;
    [SerializeField] private float _angularVelocity;
    [SerializeField] private float _impactDuration = 1.5f;
    [SerializeField] private float _impactCameraShake;
    [SerializeField] private float _impactCameraShakeTime;
    [SerializeField] private float _damage = 1f;
    [SerializeField] private float _damageRadius = 0.5f;
    [SerializeField] private Vector2 _damagePush = Vector2.zero;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody>();
    }

    private void Update()
    {
        // Falling below y=0 counts as an impact even without a collision.
        if (transform.position.y < 0)
        {
            Impact();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        Impact();
    }

    private void OnTriggerEnter(Collider other)
    {
        Impact();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, _damageRadius);
    }

    public void Launch(Transform parent, bool isRight)
    {
        _impacted = false;
        _persons.Clear();
        _parent = parent;
        // Detached so the flight is independent of the launcher's movement.
        transform.parent = null;
        transform.localScale = Vector3.one;
        gameObject.SetActive(true);
        _shell.gameObject.SetActive(true);
        _rigidbody.isKinematic = false;
        var hero = Game.Instance.Hero;

        if (_autoAim && hero != null)
        {
            // Atan2 gives the angle to the hero's pelvis in radians, converted to degrees for the
            // z rotation. Example: a hero 3 right and 3 above gives 45 degrees.
            transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, Mathf.Atan2(hero.transform.position.y + hero.PelvisHeight - transform.position.y, hero.transform.position.x - transform.position.x) / Mathf.PI * 180);
            // The force is relative to the aimed rotation, so x points along the aim and facing
            // flips only the y component.
            _rigidbody.AddRelativeForce(new Vector3(_velocity.x, _velocity.y * (isRight ? 1 : -1)), ForceMode.VelocityChange);
        }
        else
        {
            // Without aiming, facing left mirrors the horizontal speed.
            _rigidbody.AddRelativeForce(new Vector3(_velocity.x * (isRight ? 1 : -1), _velocity.y), ForceMode.VelocityChange);
        }
        _rigidbody.angularVelocity = new Vector3(0, 0, _angularVelocity * (isRight ? 1 : -1));
    }

    private void Impact()
    {
        if (_impacted)
        {
            return;
        }
        _impacted = true;
        // Making the body kinematic halts physics motion at the impact point.
        _rigidbody.isKinematic = true;
        var hitTargets = Physics.OverlapSphere(transform.position, _damageRadius);
        for (int i = 0; i < hitTargets.Length; i++)
        {
            var hitZone = hitTargets[i].GetComponent<HitZone>();
            // Skips colliders without a HitZone, hit zones without a person, people already hit,
            // and people whose Health is at or below -1.
            if (hitZone == null || hitZone.Person == null || _persons.Contains(hitZone.Person) || hitZone.Person.Health <= -1)
            {
                continue;
            }
            _persons.Add(hitZone.Person);
            // The last argument is true when the projectile is left of the person.
            hitZone.Person.Damage(_damage, _damagePush, false, transform.position.x < hitZone.Person.transform.position.x);
        }
        _shell.gameObject.SetActive(false);

        if (_impactParticle != null)
            _impactParticle.Play();

        if (_impactAudio != null)
        {
            _impactAudio.pitch = Random.Range(0.9f, 1.1f);
            _impactAudio.Play();
        }

        if (_impactCameraShake > 0 && _impactCameraShakeTime > 0)
            Game.Instance.CameraFollow.Shake(_impactCameraShakeTime, _impactCameraShake);

        // After _impactDuration seconds the effects have had time to play. The object is then
        // deactivated and reattached, ready for the next Launch.
        Game.Instance.Invoke(() =>
        {
            gameObject.SetActive(false);
            transform.parent = _parent;
        }, _impactDuration);
    }
}
