using UnityEngine;

/// <summary>
/// The on-screen buttons that the hero reads beside the keys.
/// </summary>
public class Gamepad : MonoBehaviour
{
    [SerializeField] private MyButton _left;
    [SerializeField] private MyButton _right;
    [SerializeField] private MyButton _attack;
    [SerializeField] private MyButton _special;
    [SerializeField] private MyButton _jump;
    [SerializeField] private MyButton _shoot;
    // Scales of the button sizes offered in options: small, medium, large.
    [SerializeField] private float[] _sizes = { 0.8f, 1f, 1.25f };

    public MyButton Left { get { return _left; } }
    public MyButton Right { get { return _right; } }
    public MyButton Attack { get { return _attack; } }
    public MyButton Special { get { return _special; } }
    public MyButton Jump { get { return _jump; } }
    public MyButton Shoot { get { return _shoot; } }

    public void SetSize(int index)
    {
        var scale = _sizes[Mathf.Clamp(index, 0, _sizes.Length - 1)] * Vector3.one;
        foreach (var button in new[] { _left, _right, _attack, _special, _jump, _shoot })
            button.transform.localScale = scale;
    }
}
