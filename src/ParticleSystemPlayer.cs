using System.Collections.Generic;
using UnityEngine;

// Содержит одну или несколько систем частиц, которые можно проигрывать независимо в различных условиях
[RequireComponent(typeof(BasePersonController))]
public class ParticleSystemPlayer : MonoBehaviour
{
    [SerializeField] Transform _particlesParent;

    readonly List<ParticleSystem> _particles = new List<ParticleSystem>();
    BasePersonController _person;
    float[] _angles;

    
    void Awake()
    {
        _person = GetComponent<BasePersonController>();

        for (var i = 0; i < _particlesParent.childCount; i++)
        {
            var particle = _particlesParent.GetChild(i).GetComponent<ParticleSystem>();
            if (particle != null)
                _particles.Add(particle);
        }

        // Saves each system's starting local Y angle to use as the base for mirroring.
        _angles = new float[_particles.Count];
        for (var i = 0; i < _particles.Count; i++)
            _angles[i] = _particles[i].transform.localEulerAngles.y;
    }

    // Проигрывает заданный эффект
    public void PlayParticle(int index)
    {
        if (index < 0 || index >= _particles.Count)
            return;

        var angles = _particles[index].transform.localEulerAngles;
        // Setting from the saved base, not the current angle, keeps repeated left-facing plays
        // from turning 180 degrees again each time.
        angles.y = _angles[index];
        if (!_person.IsRight)
            angles.y -= 180;
        _particles[index].transform.localEulerAngles = angles;

        _particles[index].Play();
    }
}
