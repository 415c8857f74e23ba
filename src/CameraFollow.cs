/*
 * Moves an orthographic camera each frame toward a scaled and offset target position with smoothed
 * damping, optionally clamped to a rectangular zone whose half-extents grow as the camera zooms
 * in. The orthographic size widens with how far the camera moved that frame and eases back toward
 * the starting size times OrthoZoom. Awake caches the transform and camera and records
 * OriginOrthoSize, which Update and SetPositionToTarget read. Shake runs a DOTween shake on a
 * vector that Update adds to the position while it plays.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraFollow : MonoBehaviour
{
    #region Private members

    private Transform _transform;
    private Camera _camera;

    [SerializeField] private Transform _target;
    [SerializeField] private bool _isFollowTarget;
    [SerializeField] private bool _matchWidth;

    [SerializeField] private float _time = 0.1f;
    [SerializeField] private float _zoom = 0.1f;
    [SerializeField] private Vector2 _multiplier = Vector2.one;
    [SerializeField] private Vector2 _offset = Vector2.zero;
    [SerializeField] private Rect _zone = new Rect(0, 0, 0, 0);

    private Vector3 _velocity;
    private Vector3 _newPosition;
    private Vector3 _targetPosition;
    private float _distance;
    private float _zoneScale;

    private float _newOrtho;
    private float _orthoVelocity;

    private Vector3 _vignetteScale;

    private Vector3 _shakeVector;
    private Tweener _tween;

    #endregion

    #region Public members

    public int Width => _camera.pixelWidth;
    public int Height => _camera.pixelHeight;
    public float OrthoSize { get { return _camera.orthographicSize; } private set { _camera.orthographicSize = value; } }
    public float OriginOrthoSize { get; private set; }
    public float OrthoZoom { get; set; }
    public Transform Target { get { return _target; } set { _target = value; } }
    public bool IsFollowTarget { get { return _isFollowTarget; } set { _isFollowTarget = value; } }
    public Rect Zone { get { return _zone; } set { _zone = value; } }
    public float Time { get { return _time; } set { _time = value; } }

    #endregion

    #region Monobehaviour

    private void Awake()
    {
        _transform = transform;
        _camera = GetComponent<Camera>();

        if (_matchWidth)
        {
            // Rescales so the view keeps the width it would have at the reference aspect 1.7778.
            // For example, size 5 at aspect 1.5 becomes about 5.926 and is then rounded to two
            // decimals, giving 5.93.
            OrthoSize *= 1.77777777f / _camera.aspect;
            OrthoSize = Mathf.RoundToInt(OrthoSize * 100) / 100f;
        }

        // Recorded after the width adjustment, so all later zoom and zone math is relative to the
        // adjusted size.
        OriginOrthoSize = OrthoSize;
        OrthoZoom = 1f;
    }

    private void Update()
    {
        if (_target == null || IsFollowTarget == false) return;

        _targetPosition = _target.position;
        _targetPosition.x *= _multiplier.x;
        _targetPosition.y *= _multiplier.y;
        _targetPosition += (Vector3)_offset;

        // _velocity carries over between frames, and _time is roughly how long the camera takes to
        // catch up.
        _newPosition = Vector3.SmoothDamp(_transform.position, _targetPosition, ref _velocity, _time);

        if (_zone.width > 0 || _zone.height > 0)
        {
            // Zooming in widens the allowed area. With an origin size of 5 and a current size of 4
            // the scale is 1.25, so a zone 20 wide clamps x to within 12.5 of its centre.
            _zoneScale = OriginOrthoSize / OrthoSize;
            _newPosition = new Vector3(
                Mathf.Clamp(_newPosition.x, _zone.position.x - _zone.width * 0.5f * _zoneScale, _zone.position.x + _zone.width * 0.5f * _zoneScale),
                Mathf.Clamp(_newPosition.y, _zone.position.y - _zone.height * 0.5f * _zoneScale, _zone.position.y + _zone.height * 0.5f * _zoneScale));
        }

        _newPosition.z = _transform.position.z;

        if (_tween != null && _tween.IsPlaying())
        {
            // Scaled by frame time, so the shake vector acts as a speed.
            _newPosition += new Vector3(_shakeVector.x, _shakeVector.y) * UnityEngine.Time.deltaTime;
        }

        _distance = ((Vector2)(_transform.position - _newPosition)).magnitude;
        // With origin 5, _zoom 0.1, a move of 0.5 and OrthoZoom 1, the target size is 5 × 1.05 =
        // 5.25.
        _newOrtho = OriginOrthoSize * (1 + _distance * _zoom) * OrthoZoom;
        OrthoSize = Mathf.SmoothDamp(OrthoSize, _newOrtho, ref _orthoVelocity, _time);


        _transform.position = _newPosition;
    }

    private void OnDrawGizmosSelected()
    {
        if (_zone.width <= 0 && _zone.height <= 0) return;

        Gizmos.DrawWireCube(_zone.position, new Vector3(_zone.width, _zone.height));
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Snaps to the raw target position without multiplier or offset, and resets the size.
    /// </summary>
    public void SetPositionToTarget()
    {
        if (_target == null) return;

        _newPosition = _target.position;
        _newPosition.z = _transform.position.z;
        _transform.position = _newPosition;
        OrthoSize = OriginOrthoSize;
    }

    /// <summary>
    /// Shake the camera
    /// </summary>
    /// <param name="duration">Seconds to shake</param>
    /// <param name="strength">Shake strength</param>
    public void Shake(float duration, float strength)
    {
        if (_tween != null) _tween.Complete();

        // The strength is multiplied by 60 to offset the deltaTime factor in Update, so at 60 fps
        // each frame's shift is about 2 × strength. The last argument leaves z unshaken.
        _tween = DOTween.Shake(() => _shakeVector, value => _shakeVector = value, duration, strength * 2f * 60f, 120, 90f, true);
    }

    #endregion
}
