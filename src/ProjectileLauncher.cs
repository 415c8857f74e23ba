/*
 * Lets animator states fire projectiles: when the base timer fires, LaunchProjectile asks the
 * animator's ProjectileLauncher to emit by index, unless the person's Health is 0 or below. The
 * launcher collects the emitters of its parent's direct children in Awake and ignores out-of-range
 * indices.
 */
using System.Collections.Generic;
using UnityEngine;

// Подключается к существам и запускает их снаряды по заданным триггерам в анимации
public class LaunchProjectile : BaseStateAction
{
    [SerializeField] int _index;

    protected override void Action(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var launcher = animator.GetComponent<ProjectileLauncher>();
        if (launcher == null)
            return;

        var person = animator.GetComponent<BasePersonController>();
        // Objects without a BasePersonController still launch; only a person with Health at 0 or
        // below is held back.
        if (person != null && person.Health <= 0)
            return;

        launcher.Launch(_index);
    }
}

// Подключается к существам и запускает их снаряды
public class ProjectileLauncher : MonoBehaviour
{
    [SerializeField] Transform _projectilesParent;

    readonly List<ProjectileEmitter> _projectiles = new List<ProjectileEmitter>();

    void Awake()
    {
        for (var i = 0; i < _projectilesParent.childCount; i++)
        {
            var emitter = _projectilesParent.GetChild(i).GetComponent<ProjectileEmitter>();
            if (emitter != null)
                _projectiles.Add(emitter);
        }
    }

    public void Launch(int index)
    {
        if (index < 0 || index >= _projectiles.Count)
            return;

        _projectiles[index].Emit();
    }
}
