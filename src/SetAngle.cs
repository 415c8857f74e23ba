/*
 * Tweens the animator's local Z rotation to the configured angle over the state's length on entry,
 * and back to the original angle on exit, killing any running tween first.
 */
using DG.Tweening;
using UnityEngine;

// Поворачивает персонажа по Z в заданный угол за время заданной анимации и возвращает в исходное положение при ее окончании
public class SetAngle : StateMachineBehaviour
{
    [SerializeField] float _angle;
    [SerializeField] Ease _ease = Ease.Linear;
    
    Tweener _tween;
    /// <summary>
    /// NaN marks an angle not yet recorded; it is captured on first entry only, so later entries
    /// return to that first value.
    /// </summary>
    float _originAngle = float.NaN;


    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (float.IsNaN(_originAngle))
            _originAngle = animator.transform.localEulerAngles.z;

        if (_tween != null)
            _tween.Kill();

        _tween = animator.transform.DOLocalRotate(new Vector3(0, 0, _angle), stateInfo.length, RotateMode.Fast).SetEase(_ease);
    }

    
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_tween != null)
            _tween.Kill();

        _tween = animator.transform.DOLocalRotate(new Vector3(0, 0, _originAngle), stateInfo.length, RotateMode.Fast).SetEase(_ease);
    }
}
