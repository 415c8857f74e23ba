/*
 * Serialized handle settings (offset, enabled flag, colour, radius) with no behaviour here.
 */
using UnityEngine;

public class Handle : MonoBehaviour
{
    [SerializeField] private Vector3 _offset;
    [SerializeField] private bool _enabled = true;
    [SerializeField] private Color _color = new Color(0.25f, 1, 0.25f, 0.5f);
    [SerializeField] private float _radius = 1;
}
