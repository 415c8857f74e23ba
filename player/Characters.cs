using DG.Tweening;
using UnityEngine;

/// <summary>
/// What the characters' prefabs would hold: the hero, the fighter, the final demon and the antenna,
/// each with its animator states, hit zone, hit elements, sounds, particles and projectiles.
/// Ground is y 0; a person's look child turns with its facing and carries what mirrors with it.
/// </summary>
public static class Characters
{
    static readonly string[] HeroTriggers = { "Attack", "Special", "Jump", "Shoot" };

    public static HeroController Hero(Transform parent, bool inLevel)
    {
        var hero = Person<HeroController>("Hero", parent, 5, true, new Vector3(0.8f, 2, 1), out var look);
        var root = hero.transform;
        var audios = Audios(root, ("Swing", 0.3f), ("Special", 0.6f), ("Shot", 0.3f), ("Jump", 0.3f), ("Hurt", 0.3f));
        var particles = Particles(root, "Special Burst", "Dust");
        var spark = Build.Add<ParticleSystem>("Hit Spark", root);
        var hitAudio = Build.Audio("Hit Audio", root, 0.2f);

        // Weapon index 0..2; only the shown weapon's hit elements run, so SetWeapon picks the live ones.
        var names = new[] { "Sword", "Hammer", "Scythe" };
        var weapons = new GameObject[3];
        var attacks = new GameObject[3];
        var specials = new GameObject[3];
        for (var i = 0; i < 3; i++)
        {
            weapons[i] = Build.Object(names[i], look, i == 0);
            var damage = new[] { 1, 1.5f, 1.2f }[i];
            var radius = new[] { 0.9f, 0.9f, 1.2f }[i];
            attacks[i] = Hit(names[i] + " Attack", weapons[i].transform, new Vector3(1, 1), "_radius", radius, "_damage", damage,
                "_weaponIndex", i, "_push", new Vector2(0.5f + 0.5f * i, 0), "_particles", spark, "_audio", hitAudio);
            specials[i] = Hit(names[i] + " Special", weapons[i].transform, new Vector3(1.2f, 1), "_radius", radius + 0.8f, "_damage", damage * 2,
                "_weaponIndex", i, "_push", new Vector2(4, 1), "_particles", spark, "_audio", hitAudio);
        }

        // The gun stays outside the look: a shot's own rotation must not mirror it a second time.
        var gun = Build.Object("Gun", root).transform;
        gun.localPosition = new Vector3(0, 1.3f);
        Emitter("Gun Shot", gun, Vector3.zero, "_velocity", new Vector2(5, 3), "_angularVelocity", 10f, "_damage", 1f,
            "_damageRadius", 1.2f, "_damagePush", new Vector2(1, 0), "_impactCameraShake", 0.1f, "_impactCameraShakeTime", 0.2f, "_impactDuration", 0.5f);
        // Shots need a level to land in, so the menu's demo hero has no launcher and shoots blanks.
        if (inLevel)
            Build.Add<ProjectileLauncher>(hero.gameObject, "_projectilesParent", gun);
        Build.Set(hero, "_isPlayer", true, "_weapons", weapons, "_gun", gun);
        Players(hero, audios, particles);

        var animator = hero.GetComponent<Animator>();
        State(animator, "Stand", 1, true, "Stand");
        State(animator, "Walk", 0.6f, true, "Stand");
        State(animator, "Attack", 0.35f, false, "Attack", new StateMachineBehaviour[] { Build.Behaviour<SetHeroDirection>(), Sound(0) }, attacks);
        State(animator, "Special", 0.6f, false, "Attack", new StateMachineBehaviour[]
        {
            Build.Behaviour<SetHeroDirection>(), Sound(1), Build.Behaviour<PlayParticleSystem>("_index", 0),
            Build.Behaviour<ShakeCamera>("_time", 0.2f, "_duration", 0.3f, "_strength", 0.3f),
        }, specials);
        State(animator, "Jump", 0.8f, false, "Air", new StateMachineBehaviour[]
        {
            Build.Behaviour<SetHeroDirection>(), Build.Behaviour<Jump>("_height", 3f, "_duration", 0.4f, "_moveSpeed", 2f, "_ease", Ease.OutQuad),
            Sound(3), Build.Behaviour<PlayParticleSystem>("_index", 1),
        });
        // The upgrade demo's air moves: while "Air State" is set the hero leaves the stand for the air, where his attacks run.
        State(animator, "Air", 1, false, "Air", new StateMachineBehaviour[] { Build.Behaviour<Jump>("_height", 2f, "_duration", 0.5f, "_ease", Ease.OutQuad) })
            .whileBool = "Air State";
        State(animator, "Shoot", 0.3f, false, "Attack", new StateMachineBehaviour[]
        {
            Build.Behaviour<SetHeroDirection>(), Build.Behaviour<LaunchProjectile>("_index", 0, "_time", 0.05f), Sound(2),
        });
        Hurt(animator, 4, HeroTriggers);
        State(animator, "Looped Damage 1", 0.4f, true, "Hit");
        return Activate(hero);
    }

    public static Fighter Fighter(Transform parent)
    {
        var fighter = Person<Fighter>("Fighter", parent, 3, false, new Vector3(0.8f, 2, 1), out var look);
        var root = fighter.transform;
        var audios = Audios(root, ("Swing", 0.3f), ("Hurt", 0.3f));
        var particles = Particles(root, "Dust");
        var spark = Build.Add<ParticleSystem>("Hit Spark", root);
        var hitAudio = Build.Audio("Hit Audio", root, 0.2f);
        var punch = Hit("Punch", look, new Vector3(0.9f, 1.2f), "_radius", 0.7f, "_damage", 0.5f, "_push", new Vector2(0.5f, 0), "_particles", spark, "_audio", hitAudio);
        var kick = Hit("Kick", look, new Vector3(1, 0.8f), "_radius", 0.8f, "_damage", 0.5f, "_push", new Vector2(1.5f, 0), "_particles", spark, "_audio", hitAudio);
        // A grab: holds the hero for six passes of the looped attack.
        var grab = Hit("Grab", look, new Vector3(0.8f, 1), "_radius", 0.6f, "_loopedAttackIndex", 1);
        var jumpKick = Hit("Jump Kick", look, new Vector3(0.8f, 0.5f), "_radius", 1f, "_damage", 1f, "_push", new Vector2(3, 1),
            "_ignoreKickback", true, "_particles", spark, "_audio", hitAudio);
        Build.Set(fighter, "_hasLoopedAtack", true, "_attackRange", 1.5f, "_attackMinDelay", 0.3f, "_attackMaxDelay", 1.2f,
            "_afterAttackDelay", 0.8f, "_speed", 2f, "_zone", 200f, "_loopedDamage", 0.1f);
        Players(fighter, audios, particles);

        var animator = fighter.GetComponent<Animator>();
        State(animator, "Stand", 1, true, "Stand");
        State(animator, "Walk", 0.6f, true, "Stand");
        State(animator, "Combo 1", 0.5f, false, "Attack", new StateMachineBehaviour[] { ClearAttackTrigger(), Sound(0) }, punch);
        // A guarded kick: hits taken meanwhile are blocked.
        State(animator, "Combo 2", 0.8f, false, "Block", new StateMachineBehaviour[] { ClearAttackTrigger(), Sound(0, 0.3f) }, kick);
        State(animator, "Combo 3", 0.6f, false, "Attack", new StateMachineBehaviour[] { ClearAttackTrigger(), Sound(0) }, grab);
        // The jump attack: the fighter glides to the target while InAir.
        State(animator, "Combo 4", 1, false, "Attack", new StateMachineBehaviour[]
        {
            ClearAttackTrigger(), Build.Behaviour<Jump>("_height", 2f, "_duration", 0.4f, "_ease", Ease.OutQuad), Sound(0),
            Build.Behaviour<PlayParticleSystem>("_index", 0, "_time", 0.8f), Build.Behaviour<ShakeCamera>("_time", 0.8f, "_duration", 0.2f, "_strength", 0.15f),
        }, jumpKick);
        State(animator, "Looped Attack 1", 0.4f, true, "Attack", new StateMachineBehaviour[] { Sound(0, 0.2f) });
        Hurt(animator, 1, new string[0]);
        return Activate(fighter);
    }

    public static FinalDemon FinalDemon(Transform parent)
    {
        var demon = Person<FinalDemon>("Final Demon", parent, 30, false, new Vector3(1.6f, 3, 1), out var look);
        var root = demon.transform;
        var audios = Audios(root, ("Slam", 0.5f), ("Shot", 0.3f), ("Hurt", 0.3f));
        var particles = Particles(root, "Muzzle");
        var spark = Build.Add<ParticleSystem>("Hit Spark", root);
        var hitAudio = Build.Audio("Hit Audio", root, 0.2f);
        var hammer = Build.Object("Hammer", look).transform;
        var hammerHit = Hit("Hammer Hit", hammer, new Vector3(1.5f, 1.5f), "_radius", 3f, "_damage", 1f, "_push", new Vector2(4, 1),
            "_ignoreKickback", true, "_particles", spark, "_audio", hitAudio);
        // The ground attack's slam: a shot into the ground in front of the boss, launched by the state.
        var slams = Build.Object("Projectiles", look).transform;
        Emitter("Ground Slam", slams, new Vector3(2.5f, 0.2f), "_velocity", new Vector2(0, -5), "_damage", 1f, "_damageRadius", 2f,
            "_damagePush", new Vector2(3, 1), "_impactCameraShake", 0.3f, "_impactCameraShakeTime", 0.3f, "_impactDuration", 0.5f);
        // The volleys: fired at the boss's random angles, they arc 5 to 8 units ahead.
        var cannon = Emitter("Cannon", look, new Vector3(0.5f, 3.5f), "_velocity", new Vector2(5, 6), "_angularVelocity", 5f, "_damage", 1f,
            "_damageRadius", 1.2f, "_damagePush", new Vector2(1.5f, 0), "_impactCameraShake", 0.15f, "_impactCameraShakeTime", 0.2f);
        Build.Add<ProjectileLauncher>(demon.gameObject, "_projectilesParent", slams);
        Build.Set(demon, "_projectileEmitter", cannon, "_pelvisHeight", 1.5f);
        Players(demon, audios, particles);

        var animator = demon.GetComponent<Animator>();
        State(animator, "Stand", 1, true, "Stand");
        // Hits on the wind-up bounce back; the slam lands at half the state, slowed by the boss's animator speed.
        State(animator, "Ground Attack Trigger", 1.2f, false, "Kickback", new StateMachineBehaviour[]
        {
            Build.Behaviour<LaunchProjectile>("_index", 0, "_time", 0.55f, "_fixedTime", false),
            Build.Behaviour<PlayAudioSource>("_index", 0, "_time", 0.55f, "_fixedTime", false),
        });
        State(animator, "Up Attack Trigger", 0.9f, false, "Attack", new StateMachineBehaviour[]
        {
            Sound(0, 0.3f), Build.Behaviour<ShakeCamera>("_time", 0.3f, "_duration", 0.3f, "_strength", 0.3f),
        }, hammerHit);
        State(animator, "Up Shot Trigger", 0.4f, false, "Attack", new StateMachineBehaviour[]
        {
            Sound(1, 0.3f), Build.Behaviour<PlayParticleSystem>("_index", 0, "_time", 0.3f),
        });
        Hurt(animator, 2, new string[0]);
        return Activate(demon);
    }

    public static Antena Antena(Transform parent)
    {
        var antena = Person<Antena>("Antena", parent, 3, false, new Vector3(0.6f, 2, 1), out _);
        Build.Set(antena, "_beepAudio", Build.Audio("Beep", antena.transform, 0.15f), "_isStatic", true);
        var animator = antena.GetComponent<Animator>();
        State(animator, "Stand", 1, true, "Stand");
        State(animator, "Hit", 0.3f, false, "Hit");
        State(animator, "Death", 1, true, "Lying");
        return Activate(antena);
    }

    /// <summary>
    /// An inactive root with the animator, the person, its look with a body sprite, and a hit zone.
    /// </summary>
    static T Person<T>(string name, Transform parent, float health, bool isRight, Vector3 zoneSize, out Transform look) where T : BasePersonController
    {
        var go = Build.Object(name, parent, false);
        go.AddComponent<Animator>();
        var person = go.AddComponent<T>();
        look = Build.Object("Look", go.transform).transform;
        Build.Renderer(Build.Object("Body", look), Build.Sprite(name, 128, 256));
        Build.Set(person, "_maxHealth", health, "_look", look);
        person.IsRight = isRight;
        var zone = Build.Add<HitZone>("Hit Zone", go.transform);
        zone.transform.localPosition = new Vector3(0, zoneSize.y / 2);
        zone.GetComponent<Collider>().size = zoneSize;
        return person;
    }

    /// <summary>
    /// Active when its parent is, so a prefab under an inactive holder only wakes in its copies.
    /// </summary>
    static T Activate<T>(T person) where T : Component
    {
        person.gameObject.SetActive(true);
        return person;
    }

    /// <summary>
    /// The hit, knock-down and death states: hit and knocked down persons stop walking and forget stored presses.
    /// </summary>
    static void Hurt(Animator animator, int hurtSound, string[] triggers)
    {
        State(animator, "Hit", 0.3f, false, "Hit", new StateMachineBehaviour[]
        {
            Build.Behaviour<SetBool>("_name", "Forward", "_value", false), Build.Behaviour<ResetTrigger>("_names", triggers), Sound(hurtSound),
        });
        // Nobody attacks from the floor: a knock-down is left early only to die or to jump up (the Standup upgrade).
        State(animator, "Knockdown", 1.5f, false, "Lying", new StateMachineBehaviour[]
        {
            Build.Behaviour<SetBool>("_name", "Forward", "_value", false), Build.Behaviour<ResetTrigger>("_names", triggers), Sound(hurtSound),
        }).exits = new[] { "Death", "Jump" };
        // A dead body falls flat, and rises again on a revive.
        State(animator, "Death", 1, true, "Lying", new StateMachineBehaviour[]
        {
            Build.Behaviour<SetBool>("_name", "Forward", "_value", false), Build.Behaviour<SetAngle>("_angle", 90f, "_ease", Ease.OutCubic),
        }).exits = new string[0];
    }

    static AnimatorState State(Animator animator, string name, float length, bool loop, string tag, StateMachineBehaviour[] behaviours = null, params GameObject[] shown)
    {
        var state = animator.AddState(name, length, loop, tag, shown);
        state.behaviours = behaviours ?? new StateMachineBehaviour[0];
        return state;
    }

    static PlayAudioSource Sound(int index, float time = 0)
    {
        return Build.Behaviour<PlayAudioSource>("_index", index, "_time", time);
    }

    /// <summary>
    /// The fighter sets "Attack Trigger" beside its combo; no state takes it, so a combo clears it.
    /// </summary>
    static ResetTrigger ClearAttackTrigger()
    {
        return Build.Behaviour<ResetTrigger>("_names", new[] { "Attack Trigger" });
    }

    static GameObject Hit(string name, Transform parent, Vector3 position, params object[] fields)
    {
        var hit = Build.Add<HitElement>(Build.Object(name, parent, false), fields);
        hit.transform.localPosition = position;
        return hit.gameObject;
    }

    static Transform Audios(Transform root, params (string name, float length)[] clips)
    {
        var audios = Build.Object("Audios", root).transform;
        foreach (var clip in clips)
            Build.Audio(clip.name, audios, clip.length);
        return audios;
    }

    static Transform Particles(Transform root, params string[] names)
    {
        var particles = Build.Object("Particles", root).transform;
        foreach (var name in names)
            Build.Add<ParticleSystem>(name, particles);
        return particles;
    }

    static void Players(BasePersonController person, Transform audios, Transform particles)
    {
        Build.Add<AudioSourcePlayer>(person.gameObject, "_audiosParent", audios);
        Build.Add<ParticleSystemPlayer>(person.gameObject, "_particlesParent", particles);
    }

    /// <summary>
    /// An emitter with its hidden template shot: a body that falls, a shell, impact particles and sound.
    /// </summary>
    static ProjectileEmitter Emitter(string name, Transform parent, Vector3 position, params object[] fields)
    {
        var emitter = Build.Add<ProjectileEmitter>(name, parent);
        emitter.transform.localPosition = position;
        var shot = Build.Object(name + " Shot", emitter.transform, false);
        var projectile = shot.AddComponent<Projectile>();
        shot.GetComponent<Collider>().size = Vector3.one * 0.3f;
        shot.GetComponent<Rigidbody>().isKinematic = true;
        var shell = Build.Renderer(Build.Object("Shell", shot.transform), Build.Sprite(name, 32, 32));
        Build.Set(projectile, "_shell", shell.gameObject, "_impactParticle", Build.Add<ParticleSystem>("Impact", shot.transform),
            "_impactAudio", Build.Audio("Impact Audio", shot.transform, 0.5f));
        Build.Set(projectile, fields);
        Build.Set(emitter, "_origin", projectile);
        return emitter;
    }
}
