/*
 * On entering the state, clears every listed animator trigger so a trigger set earlier is not
 * consumed later.
 */
using UnityEngine;

// Сбрасывает указанные триггеры в анимации
public class ResetTrigger : StateMachineBehaviour
{
    [SerializeField] string[] _names;


    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        for (int i = 0; i < _names.Length; i++)
            animator.ResetTrigger(_names[i]);
    }
}
