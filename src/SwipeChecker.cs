/*
 * Detects one swipe per press, from the left mouse button or from the first touch, and raises the
 * static Swipe event with the dominant direction. A press starts tracking, and the swipe fires
 * once the pointer, still held, has moved more than _sensivity pixels within _checkTime real
 * seconds; release resets tracking. Awake destroys this object when FindObjectOfType returns a
 * different instance.
 */
using UnityEngine;
using UnityEngine.Events;

public enum SwipeDirection { Left, Right, Up, Down };

public class SwipeChecker : MonoBehaviour
{
    /// <summary>
    /// Distance in screen pixels the pointer must travel.
    /// </summary>
    [SerializeField] private int _sensivity = 100;
    [SerializeField] private float _checkTime = 1f;
    [SerializeField] private bool _useMouse;
    [SerializeField] private bool _dontDestroyOnLoad;

    private Vector2 _touchStart;
    private bool _touching;
    private Vector2 _delta;
    private float _startTime;

    public static event UnityAction<SwipeDirection> Swipe;

    public bool UseMouse
    {
        get
        {
            return _useMouse;
        }
        set
        {
            _useMouse = value;
        }
    }

    private void Awake()
    {
        SwipeChecker otherSwipeChecker = FindObjectOfType<SwipeChecker>();

        if (otherSwipeChecker != null && otherSwipeChecker != this)
        {
            Destroy(gameObject);
            return;
        }

        if (_dontDestroyOnLoad)
        {
            DontDestroyOnLoad(gameObject);
        }
    }
    private void Update()
    {
        if (_useMouse)
        {
            if (!_touching && Input.GetMouseButtonDown(0))
            {
                _touching = true;
                _touchStart = Input.mousePosition;
                // Real time is used, so the limit still holds when Time.timeScale is changed or
                // zero.
                _startTime = Time.realtimeSinceStartup;
            }
            else if (_touching && Input.GetMouseButton(0) && Time.realtimeSinceStartup - _startTime < _checkTime && Vector2.Distance(Input.mousePosition, _touchStart) > _sensivity)
            {
                // Cleared before firing, so one press yields at most one swipe until the button is
                // released and pressed again.
                _touching = false;
                if (Swipe != null)
                {
                    _delta = (Vector2)Input.mousePosition - _touchStart;

                    // Ties go vertical. For example, start (100,100) and now (250,160) give a
                    // distance of about 162, which beats 100, and a delta of (150,60), so Right.
                    if (Mathf.Abs(_delta.x) > Mathf.Abs(_delta.y))
                    {
                        Swipe(_delta.x > 0 ? SwipeDirection.Right : SwipeDirection.Left);
                    }
                    else
                    {
                        Swipe(_delta.y > 0 ? SwipeDirection.Up : SwipeDirection.Down);
                    }
                }
            }
            else if (_touching && !Input.GetMouseButton(0))
            {
                // A press that outlasts _checkTime without swiping stays tracked and fires nothing
                // until this release resets it.
                _touching = false;
            }
        }
        else
        {
            // Only touch index 0 is followed; further fingers are ignored.
            if (!_touching && Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
            {
                _touching = true;
                _touchStart = Input.touches[0].position;
                _startTime = Time.realtimeSinceStartup;
            }
            else if (_touching && Input.touchCount > 0 && Time.realtimeSinceStartup - _startTime < _checkTime && Vector2.Distance(Input.touches[0].position, _touchStart) > _sensivity)
            {
                _touching = false;
                if (Swipe != null)
                {
                    _delta = Input.touches[0].position - _touchStart;

                    if (Mathf.Abs(_delta.x) > Mathf.Abs(_delta.y))
                    {
                        Swipe(_delta.x > 0 ? SwipeDirection.Right : SwipeDirection.Left);
                    }
                    else
                    {
                        Swipe(_delta.y > 0 ? SwipeDirection.Up : SwipeDirection.Down);
                    }
                }
            }
            else if (_touching && Input.touchCount == 0)
            {
                _touching = false;
            }
        }
    }
}
