/*
 * The startup sequence. It initializes App and DOTween, then a coroutine fades in a slowly growing
 * logo and fades it out, fades a tip sprite and text in and out, and loads "Menu". The waits match
 * the fade lengths, so with the defaults the run takes 0.5 + 2 + 1 + 2 + 1 = 6.5 seconds.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FirstScene : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _logo;
    [SerializeField]
    private SpriteRenderer _tip;
    [SerializeField]
    private Text _tipText;
    [SerializeField]
    private float _logoShowDelay = 0.5f;
    [SerializeField]
    private float _logoShowTime = 1f;
    [SerializeField]
    private float _logoStandTime = 1f;


    private IEnumerator Start()
    {
        App.Init();

        DOTween.Init();

        _logo.color = new Color(1, 1, 1, 0);

        _tip.color = new Color(1, 1, 1, 0);
        // Only the alpha is zeroed, so the text keeps its editor colour.
        _tipText.color = new Color(_tipText.color.r, _tipText.color.g, _tipText.color.b, 0);

        yield return new WaitForSeconds(_logoShowDelay);

        // The growth is relative: the scale rises by 0.1 over the whole time the logo is visible,
        // 3 seconds with the defaults.
        _logo.transform.DOScale(0.1f, _logoShowTime * 2 + _logoStandTime).SetRelative().SetEase(Ease.Linear);
        _logo.DOColor(Color.white, _logoShowTime).SetEase(Ease.Linear);

        yield return new WaitForSeconds(_logoShowTime + _logoStandTime);

        _logo.DOColor(new Color(1, 1, 1, 0), _logoShowTime).SetEase(Ease.Linear);

        yield return new WaitForSeconds(_logoShowTime);

        _tip.DOColor(Color.white, _logoShowTime).SetEase(Ease.Linear);
        _tipText.DOColor(new Color(_tipText.color.r, _tipText.color.g, _tipText.color.b, 1), _logoShowTime).SetEase(Ease.Linear);

        yield return new WaitForSeconds(_logoShowTime + _logoStandTime);

        _tip.DOColor(new Color(1, 1, 1, 0), _logoShowTime).SetEase(Ease.Linear);
        _tipText.DOColor(new Color(_tipText.color.r, _tipText.color.g, _tipText.color.b, 0), _logoShowTime).SetEase(Ease.Linear);

        yield return new WaitForSeconds(_logoShowTime);

        SceneManager.LoadScene("Menu");
    }
}
