/*
 * Plays a comic-strip intro built from this object's child panels, shown two per page with
 * localized captions. Mouse, Jump or Fire input advances Index: an odd index adds a second panel
 * to the page, and an even index hides the previous two and shows the next panel after the dialog
 * shrinks. _canShow gates the input. Showing or hiding a panel clears it, and it is set again only
 * when the caption has faded back in. Moving past the last panel loads _nextScene and fades out
 * the music.
 */
using System;
using System.Collections;
using DG.Tweening;
using SimpleLocalization.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CartoonPlayer : MonoBehaviour
{
    private const float _transitionTime = 1.5f;

    private GameObject[] _cartoons;
    private bool _canShow;

    [SerializeField]
    private GameObject _dialog;
    [SerializeField]
    private Text _dialogText;
    [SerializeField]
    private AudioSource _music;
    [SerializeField]
    private string _dialogKey;
    [SerializeField]
    private string _nextScene;

    public int Index { get; private set; }

    public event UnityAction<int> IndexChanged;


    private void Awake()
    {
        // Each direct child is one panel, taken in hierarchy order.
        _cartoons = new GameObject[transform.childCount];

        for (var i = 0; i < _cartoons.Length; i++)
        {
            _cartoons[i] = transform.GetChild(i).gameObject;
        }

        _dialogText.text = String.Empty;
        // From() makes the dialog grow from zero to its current scale when the scene opens.
        _dialog.transform.DOScale(0, 0.6f).SetEase(Ease.OutBack).From();
    }

    private void Start()
    {
        ShowCartoon(0);
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0)
            || Input.GetAxis("Jump") > 0
            || Input.GetAxis("Fire") > 0)
        {
            NextCartoon();
        }
    }


    private void NextCartoon()
    {
        if (!_canShow)
        {
            return;
        }

        // IndexChanged is raised before the range check, so listeners also receive the index equal
        // to the panel count at the end.
        Index++;
        if (IndexChanged != null)
        {
            IndexChanged(Index);
        }

        if (Index >= _cartoons.Length)
        {
            _canShow = false;
            SceneLoader.LoadScene(_nextScene);

            if (_music != null)
            {
                _music.DOFade(0, 0.25f).SetEase(Ease.Linear);
            }

            return;
        }

        // At Index 2, panels 0 and 1 are hidden, the dialog shrinks over 0.4 s, and panel 2
        // appears after 0.525 s. At Index 3, panel 3 is added beside it.
        if (Index % 2 == 0)
        {
            HideCartoon(Index - 2);
            HideCartoon(Index - 1);

            _dialog.transform.DOScale(0, 0.4f).SetEase(Ease.InBack).OnComplete(() => { _dialogText.text = String.Empty; });

            StartCoroutine(Delayed(0.525f, () =>
            {
                ShowCartoon(Index);
                _dialog.transform.DOScale(1, 0.6f).SetEase(Ease.OutBack);
            }));
        }
        else
        {
            ShowCartoon(Index);
        }
    }

    private void ShowCartoon(int index)
    {
        if (index < 0 || index >= _cartoons.Length)
        {
            return;
        }

        _canShow = false;

        var cartoon = _cartoons[index];
        cartoon.SetActive(true);

        // The caption dims, switches to the key built from _dialogKey, a space and the panel
        // index, then brightens. Input is re-enabled only after that, so each step takes at least
        // 0.75 s.
        _dialogText.DOFade(0.1f, 0.375f).SetEase(Ease.Linear).OnComplete(() =>
        {
            _dialogText.text = Sl.GetValue(_dialogKey + " " + index);
            _dialogText.DOFade(1, 0.375f).SetEase(Ease.Linear).OnComplete(() => { _canShow = true; });
        });
    }

    private void HideCartoon(int index)
    {
        if (index < 0 || index >= _cartoons.Length)
        {
            return;
        }

        _canShow = false;

        var cartoon = _cartoons[index];

        // The panel's first child must carry an Animator with a "Hide" trigger. The panel itself
        // is switched off after _transitionTime.
        var child = cartoon.transform.GetChild(0);
        var animator = child.GetComponent<Animator>();
        animator.SetTrigger("Hide");

        StartCoroutine(Delayed(_transitionTime, () => { cartoon.SetActive(false); }));
    }

    private IEnumerator Delayed(float delay, UnityAction action)
    {
        yield return new WaitForSeconds(delay);

        if (action != null)
        {
            action();
        }
    }
}
