/*
 * Runs an enemy that beeps on a repeating timer, feeds its health fraction to the animator, and
 * mutes the beep when it is more than 20 units from the camera on the x axis. Damage is scaled by
 * difficulty before the base controller applies it.
 */
using System.Collections;

using UnityEngine;

public class Antena : BasePersonController
{
    [SerializeField, Space(10)]
    private AudioSource _beepAudio;

    private void Start()
    {
        StartCoroutine(Beep());
    }

    protected override void Update()
    {
        _animator.SetFloat("Health Amount", Health / MaxHealth);

        if (_beepAudio.enabled)
        {
            if (Mathf.Abs(transform.position.x - Game.Instance.CameraFollow.transform.position.x) > 20)
            {
                _beepAudio.enabled = false;
            }
        }
        else
        {
            if (Mathf.Abs(transform.position.x - Game.Instance.CameraFollow.transform.position.x) < 20)
            {
                _beepAudio.enabled = true;
            }
        }
    }

    public override DamageResult Damage(float damage, Vector2 push, bool groundBounce, bool isRightAttack, int weaponIndex = -1)
    {
        // Difficulty 1 keeps damage, 2 doubles it, and any other value halves it; e.g. 10 becomes
        // 10, 20 or 5.
        float multiplier = 0.5f;
        switch (App.CurrentDifficulty)
        {
            case 1:
                multiplier = 1f;
                break;
            case 2:
                multiplier = 2.0f;
                break;
        }

        return base.Damage(damage * multiplier, push, groundBounce, isRightAttack, weaponIndex);
    }

    private IEnumerator Beep()
    {
        while (true)
        {
            // The wait is twice the health fraction, so beeps speed up as health falls: 2 s at
            // full health, 1 s at half.
            yield return new WaitForSeconds(2 * Health / MaxHealth);

            if (Health <= 0 || !_beepAudio.enabled)
            {
                // With health at zero the wait above is zero, so this yield keeps the loop from
                // repeating within one frame.
                yield return new WaitForEndOfFrame();
                continue;
            }

            _beepAudio.Play();
        }
    }
}
