/*
 * Animator-state action that, once the base timer fires, plays a sound by index on the animator's
 * AudioSourcePlayer with the configured volume scale and pitch.
 */
using UnityEngine;

// Вызывает воспроизведение заданного звука из анимации
public class PlayAudioSource : BaseStateAction
{
    [SerializeField] int _index;
    [SerializeField] float _volumeScale = 1;
    [SerializeField] float _pitch = 1;

    protected override void Action(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var player = animator.GetComponent<AudioSourcePlayer>();
        if (player == null)
            return;

        player.PlayAudio(_index, _volumeScale, _pitch);
    }
}
