/*
 * Sets the named Animator trigger each time the attached state is entered.
 */
using UnityEngine;

public class SetTrigger : StateMachineBehaviour
{
    [SerializeField]
    private string _name;


    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetTrigger(_name);
    }
}
