using UnityEngine;

// Любой скрипт, который выполняет задачу через заданное время
public abstract class BaseStateAction : StateMachineBehaviour
{
    // Выполняется при попадании в анимацию
    protected abstract void Action(Animator animator, AnimatorStateInfo stateInfo, int layerIndex);

    /// <summary>
    /// Seconds when _fixedTime is on, otherwise a fraction of one pass of the state (normalized
    /// time).
    /// </summary>
    [SerializeField] float _time;
    // Должно ли время быть постоянным независимо от timeScale
    [SerializeField] bool _fixedTime = true;
    bool _done;
    float _startTime;
    /// <summary>
    /// Counts finished passes of a looping state so each pass runs the action once.
    /// </summary>
    int _loop;


    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _done = false;
        _startTime = Time.time;
        _loop = 0;

        // Если мы захотим сделать задержку 0 секунд, вызовем целевое действие сразу
        if (_time <= 0)
        {
            _done = true;
            Action(animator, stateInfo, layerIndex);
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Если действие уже выполнилось и задача закольцована - заново запускаем таймер задачи при каждом кольце
        if (_done)
        {
            // Waits until the state has reached the next whole normalized time before arming the
            // timer again.
            if (stateInfo.loop && stateInfo.normalizedTime >= _loop + 1)
            {
                _loop++;
                _done = false;
                _startTime = Time.time;
            }

            return;
        }

        // Пропускаем кадр, если не прошло заданного времени
        if (_fixedTime && Time.time - _startTime < _time)
            return;
        // Counted from the start of the current pass, so the delay follows the animation speed and
        // timeScale.
        if (!_fixedTime && stateInfo.normalizedTime - _loop < _time)
            return;

        _done = true;
        Action(animator, stateInfo, layerIndex);
    }
}
