/*
 * A HUD that shows the hero's health as a row of icons and energy as a bar fill. Start clones the
 * template icon, subscribes to the hero's change events, and shows the starting health; OnDestroy
 * unsubscribes. Each health change fills the icons below the value, partly fills the one holding
 * the fraction, hides the rest, and shakes the row when health drops.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HealthPanel : MonoBehaviour
{
    private float _health;
    private Image[] _healthElements;
    private Tweener _tween;


    [SerializeField]
    private Image _healthElement;
    [SerializeField]
    private Image _energyBar;


    private void Start()
    {
        // There is one icon more than the starting health: health 3 gives four icons.
        _healthElements = new Image[(int) Game.Instance.Hero.Health + 1];

        _healthElements[0] = _healthElement;

        for (var i = 1; i < _healthElements.Length; i++)
        {
            _healthElements[i] = Instantiate(_healthElement);
            _healthElements[i].transform.SetParent(_healthElement.transform.parent, false);
        }

        Game.Instance.Hero.HealthChange += HeroOnHealthChange;
        Game.Instance.Hero.EnergyChange += HeroOnEnergyChange;

        HeroOnHealthChange(Game.Instance.Hero.Health);
    }


    private void OnDestroy()
    {
        Game.Instance.Hero.HealthChange -= HeroOnHealthChange;
        Game.Instance.Hero.EnergyChange -= HeroOnEnergyChange;
    }


    private void HeroOnHealthChange(float health)
    {
        for (var i = 0; i < _healthElements.Length; i++)
        {
            if (health > i)
            {
                _healthElements[i].gameObject.SetActive(true);

                // With health 2.5, icons 0 and 1 fill fully, icon 2 gets a fill of 0.5, and icon 3
                // is hidden.
                if (health <= i + 1)
                {
                    _healthElements[i].fillAmount = health - i;

                    // Compares against the value saved at the end of the previous call. On the
                    // first call that value is zero, so a positive starting health never shakes
                    // the row.
                    if (health < _health)
                    {
                        if (_tween != null)
                        {
                            // Completing the previous shake first keeps overlapping hits from
                            // stacking their offsets.
                            _tween.Complete();
                        }

                        _tween = _healthElement.transform.parent.DOShakePosition(0.2f, 20f, 60, 90f, false);
                    }
                }
                else
                {
                    _healthElements[i].fillAmount = 1;
                }
            }
            else
            {
                _healthElements[i].gameObject.SetActive(false);
            }
        }

        _health = health;
    }

    private void HeroOnEnergyChange(float energy)
    {
        // Energy is used directly as the fill amount, which the Image keeps within 0..1.
        _energyBar.fillAmount = energy;
    }
}
