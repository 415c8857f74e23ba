/*
 * Gathers the AudioSource of each direct child of a configured parent in Awake and plays one by
 * its index in that list, with per-call volume and pitch.
 */
using System.Collections.Generic;
using UnityEngine;

// Содержит одну или несколько звуковых дорожек, которые можно проигрывать независимо в различных условиях
public class AudioSourcePlayer : MonoBehaviour
{
    [SerializeField] Transform _audiosParent;

    readonly List<AudioSource> _audios = new List<AudioSource>();


    void Awake()
    {
        for (var i = 0; i < _audiosParent.childCount; i++)
        {
            var audioSource = _audiosParent.GetChild(i).GetComponent<AudioSource>();
            // Children without an AudioSource are skipped, so an index counts only the children
            // that have one.
            if (audioSource != null)
                _audios.Add(audioSource);
        }
    }

    // Проигрывает заданный звук
    public void PlayAudio(int index, float volume = 1, float pitch = 1)
    {
        if (index < 0 || index >= _audios.Count)
            return;

        _audios[index].pitch = pitch;
        _audios[index].PlayOneShot(_audios[index].clip, volume);
    }
}
