/*
 * Plays one of the configured clips, or a random one for index -1, and restarts whenever a clip
 * ends while IsPlaying and not paused. Each frame it eases the volume with SmoothDamp toward a
 * target set by dialog and, for random music, the style level. Stop fades out before stopping, and
 * Play completes any running fade first.
 */
using DG.Tweening;
using UnityEngine;

// Воспроизводит музыку
[RequireComponent(typeof(AudioSource))]
public class MusicPlayer : MonoBehaviour
{
    [SerializeField] AudioClip[] _musics;
    [SerializeField] float _smoothTime = 0.5f;

    AudioSource _audio;
    float _volume;
    float _volumeSpeed;
    Tweener _tweener;
    int _audioIndex;
    bool _isPause;

    void Awake()
    {
        _audio = GetComponent<AudioSource>();
    }

    // Выставляет нужную громкость в зависимости от происходящего на сцене
    void Update()
    {
        if (!IsPlaying || _isPause)
            return;

        // Если предыдущий трек закончился - начинаем проигрывать следующий. 
        // Такой подход позволяет сэкономить на обработке OnStop в случае, если функция Stop вызывалась принудительно.
        if (!_audio.isPlaying)
            Play(_audioIndex);

        // Random music scales with style: level 3 gives 0.25 + 3 * 0.05 = 0.4; a chosen track
        // stays at 0.5, or 0.2 during dialog.
        if (_audioIndex < 0)
        {
            if (Game.Instance.DialogPanel.IsDialog)
                _volume = 0.05f;
            else if (Game.Instance.StyleCalculator.CurrentLevel < 0)
                _volume = 0.1f;
            else
                _volume = 0.25f + Game.Instance.StyleCalculator.CurrentLevel * 0.05f;
        }
        else
        {
            if (Game.Instance.DialogPanel.IsDialog)
                _volume = 0.2f;
            else
                _volume = 0.5f;
        }

        _audio.volume = Mathf.SmoothDamp(_audio.volume, _volume, ref _volumeSpeed, _smoothTime);
    }



    public bool IsPlaying { get; private set; }


    public void Play(int index = - 1)
    {
        // Indices above the last clip clamp to it and those below -1 clamp to -1; -1 picks a
        // random clip now and again on every restart.
        _audioIndex = Mathf.Clamp(index, -1, _musics.Length - 1);

        if (_tweener != null && _tweener.IsPlaying())
            _tweener.Complete(false);

        if (_audioIndex < 0)
            _audio.clip = _musics[UnityEngine.Random.Range(0, _musics.Length)];
        else
            _audio.clip = _musics[_audioIndex];

        _audio.Play();
        IsPlaying = true;
    }

    public void Stop()
    {
        _tweener = _audio.DOFade(0, _smoothTime * 2).OnComplete(_audio.Stop);
        IsPlaying = false;
    }

    public void Pause()
    {
        _isPause = true;
        _audio.Pause();
    }

    public void UnPause()
    {
        _isPause = false;
        _audio.UnPause();
    }
}
