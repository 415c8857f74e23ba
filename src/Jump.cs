/*
 * Animator-state action that, once the base timer fires, makes the animator's BasePersonController
 * jump with the configured height, duration, horizontal speed, time-scale mode and ease; objects
 * without a controller are ignored.
 */
using DG.Tweening;
using UnityEngine;

// Зацикленная анимация прыжка
public class Jump : BaseStateAction
{
    [SerializeField] float _height = 5;
    [SerializeField] float _moveSpeed;
    [SerializeField] float _duration = 0.375f;
    [SerializeField] bool _timeScaleIndepended;
    [SerializeField] Ease _ease = Ease.OutExpo;

    protected override void Action(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var person = animator.GetComponent<BasePersonController>();
        if (person == null)
            return;

        person.Jump(_height, _duration, _moveSpeed, _timeScaleIndepended, _ease);
    }
}
