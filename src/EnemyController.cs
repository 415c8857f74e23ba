using System.Collections;
using UnityEngine;

/// <summary>
/// An enemy that runs its logic pass after pass against the hero and walks forward while its
/// animator's "Forward" bool is set.
/// </summary>
public class EnemyController : BasePersonController
{
    protected BasePersonController _target;
    protected float _targetDistance;

    [SerializeField] protected bool _hasLoopedAtack;
    [SerializeField] protected float _attackRange = 1.5f;
    [SerializeField] protected float _attackMinDelay = 0.5f;
    [SerializeField] protected float _attackMaxDelay = 1.5f;
    [SerializeField] protected float _afterAttackDelay = 1;
    [SerializeField] private float _speed = 2;

    protected virtual void Start()
    {
        _target = Game.Instance.Hero;
        StartCoroutine(RunLogic());
    }

    protected override void Update()
    {
        base.Update();
        Walk(_animator.GetBool("Forward") && Health > 0, _speed);
    }

    protected virtual IEnumerator ProcessLogic()
    {
        yield break;
    }

    private IEnumerator RunLogic()
    {
        // Waiting for each pass to end keeps it to one pass a frame at most.
        while (true)
            yield return StartCoroutine(ProcessLogic());
    }
}
