/*
 * Shows a boss health bar. Show binds an enemy and an icon, then each Update polls that enemy's
 * health, refills the bar, shakes the icon when health changed, and hides itself once health
 * reaches zero.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BossHealthBar : MonoBehaviour
{
    private EnemyController _enemy;
    private float _health;
    private Tweener _tween;

    [SerializeField]
    private Image _healthBar;
    [SerializeField]
    private Image _iconImage;
    [SerializeField]
    private Sprite[] _icons;

    public void Show(EnemyController enemy, int icon)
    {
        _enemy = enemy;
        // Remembered so the first Update does not see a change; the bar starts at this enemy's health.
        _health = _enemy.Health;
        _healthBar.fillAmount = _enemy.Health / _enemy.MaxHealth;

        // Out-of-range indices, including -1, fall back to the first or last sprite.
        icon = Mathf.Clamp(icon, 0, _icons.Length - 1);
        _iconImage.sprite = _icons[icon];

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        _enemy = null;
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (_enemy == null)
            return;

        float diff = _health - _enemy.Health;
        if (diff == 0)
            return;

        _health = _enemy.Health;
        _healthBar.fillAmount = _enemy.Health / _enemy.MaxHealth;

        // Finishing the previous shake first returns the icon to its rest before a new shake
        // starts.
        if (_tween != null)
            _tween.Complete();

        // Strength is ten times the health lost since the last change; e.g. losing 3 gives 30.
        _tween = _iconImage.transform.DOShakePosition(0.2f, diff * 10, 60);

        if (_enemy.Health <= 0)
            Hide();
    }
}
