/*
 * Moves and scales an object against the main camera to fake depth, using the positions and
 * orthographic size recorded in Start. A strength of 0 keeps the object fixed in the world. A
 * strength of 1 makes it follow the camera's movement fully.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    private Transform _transform;
    private Vector3 _originPosition;
    private Vector3 _originScale;
    private Camera _camera;
    private float _cameraOriginOrtho;
    private Vector3 _cameraOriginPosition;
    private float _orthoDiff;
    private Vector3 _cameraPositionDiff;
    private Vector3 _newPosition;


    [SerializeField, Range(-1, 1)]
    private float _strength;
    [SerializeField]
    private float _zCoeff;


    private void Start()
    {
        _transform = transform;
        _originPosition = _transform.position;
        _originScale = _transform.localScale;
        _camera = Camera.main;
        _cameraOriginOrtho = _camera.orthographicSize;
        _cameraOriginPosition = _camera.transform.position;
    }

    private void LateUpdate()
    {
        if (float.IsNaN(_camera.orthographicSize))
        {
            return;
        }

        // The zoom ratio: a camera size going from 5 to 10 gives 2.
        _orthoDiff = _camera.orthographicSize / _cameraOriginOrtho;
        _cameraPositionDiff = _camera.transform.position - _cameraOriginPosition;
        // The first term shifts the object by strength times the camera's movement. The second
        // term pushes the shifted point away from the camera in proportion to the zoom change.
        _newPosition = _originPosition
                       + _strength * (_cameraPositionDiff + (_orthoDiff - 1) * (
                                         _originPosition + _strength * _cameraPositionDiff - _camera.transform.position));

        // Depth is set from the original z plus strength times _zCoeff and ignores the camera's z.
        _newPosition.z = _originPosition.z + _strength * _zCoeff;

        _transform.position = _newPosition;

        // With strength 0.5 and a zoom ratio of 2, the scale becomes 1.5 times the original.
        _transform.localScale = _originScale * Lerp(1, _orthoDiff, _strength);
    }


    public float Strength
    {
        get { return _strength; }
        set { _strength = Mathf.Clamp(value, -1, 1); }
    }

    public float ZCoeff
    {
        get { return _zCoeff; }
        set { _zCoeff = value; }
    }

    /// <summary>
    /// The interpolation is unclamped, so a negative strength scales the opposite way: -1 with
    /// ratio 2 gives 0.
    /// </summary>
    private static float Lerp(float start, float end, float value)
    {
        return start + value * (end - start);
    }
}
