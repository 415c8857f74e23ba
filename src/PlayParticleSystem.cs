/*
 * Once the base timer fires, plays the particle system at the configured index on the animator's
 * ParticleSystemPlayer, if the object has one.
 */
using UnityEngine;

// Вызывает воспроизведение заданного эффекта из анимации
public class PlayParticleSystem : BaseStateAction
{
    [SerializeField] int _index;

    protected override void Action(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var player = animator.GetComponent<ParticleSystemPlayer>();
        if (player == null)
            return;

        player.PlayParticle(_index);
    }
}
