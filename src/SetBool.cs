using UnityEngine;

// Устанавливает указанный bool в аниматоре, пока он находится в текущей анимации
public class SetBool : StateMachineBehaviour
{
    [SerializeField] string _name;
    [SerializeField] bool _value;


    /// <summary>
    /// Set every frame of the state, overriding changes from elsewhere; nothing resets it when the
    /// state is left.
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool(_name, _value);
    }
}
