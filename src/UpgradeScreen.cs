/*
 * Upgrade menu where the player pages through move lists, watches the hero demonstrate the
 * selected move, and spends XP to raise its level. Pages are indices 0 to WeaponsCount inclusive
 * into App.Moves, changed by buttons, horizontal input, shoulder buttons or swipes, with a fade
 * between pages. Whenever the EventSystem selection lands on a MoveElement, ShowMove refreshes the
 * text and cost and restarts DoMove. DoMove drives the hero's key flags to replay the move in a
 * loop. Buying deducts the cost from freshly loaded player data, saves it, and refreshes the
 * upgrades and XP display.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SimpleLocalization.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UpgradeScreen : BaseScreen 
{
    /// <summary>
    /// Upgrade level by upgrade name; reassigned from the cached player data after each purchase.
    /// </summary>
    private Dictionary<string, int> _upgrades;
    private Animator _animator;
    private MoveElement[] _moveElements;
    /// <summary>
    /// Last seen EventSystem selection, so Update reacts only when it changes.
    /// </summary>
    private GameObject _selected;
    private MoveElement _lastElement;
    private int _pageIndex;
    /// <summary>
    /// Header fade tween. Next and Prev do nothing while it plays, so page changes cannot overlap.
    /// </summary>
    private Tweener _tween;

    [SerializeField] private HeroController _hero;
    [SerializeField] private Button _panelButton;
    [SerializeField] private Text _headerText;
    [SerializeField] private Button _prevButton;
    [SerializeField] private Button _nextButton;
    [SerializeField] private CanvasGroup _moves;
    [SerializeField] private DynamicText _xpText;
    [SerializeField] private Text _inAirText;
    [SerializeField] private Text _buttonsText;
    [SerializeField] private Button _buyButton;
    [SerializeField] private Text _costText;

    protected override void Awake()
    {
        base.Awake();
        _backButton.onClick.AddListener(() =>
        {
            // ShowMove disables buying at max level, so leaving the screen re-enables the button.
            _buyButton.interactable = true;
            ScreenManager.Show<LevelSelectScreen>();
        });
        _panelButton.onClick.AddListener(() =>
        {
            // Clicking the panel returns focus to the last shown move.
            if (_lastElement != null)
            {
                EventSystem.current.SetSelectedGameObject(_lastElement.gameObject);
            }
        });
        _prevButton.onClick.AddListener(Prev);
        _nextButton.onClick.AddListener(Next);
        _buyButton.onClick.AddListener(() =>
        {
            // Checks the cached XP first; if it is short, nothing changes.
            if (App.CachedPlayerData.XpPoints < _lastElement.GetLevel().Cost)
            {
                return;
            }
            var playerData = App.LoadPlayerData();
            playerData.XpPoints -= _lastElement.GetLevel().Cost;
            // The level is raised before ShowMove, so the display shows the next level's cost or
            // MAX.
            _lastElement.Set(_lastElement.Move, _lastElement.MoveLevel + 1);
            ShowMove(_lastElement);
            playerData.Upgrades[_lastElement.Move.UpgradeName]++;
            App.SavePlayerData(playerData);
            _upgrades = App.CachedPlayerData.Upgrades;
            _xpText.Value = playerData.XpPoints;
            // Every element rechecks its cost against the new XP total.
            for (int i = 0; i < _moveElements.Length; i++)
            {
                _moveElements[i].CheckCost();
            }
            EventSystem.current.SetSelectedGameObject(_lastElement.gameObject);
        });

        // Unsubscribed in OnDestroy.
        SwipeChecker.Swipe += OnSwipe;
        _upgrades = App.CachedPlayerData.Upgrades;
        _hero.gameObject.SetActive(true);
        _animator = _hero.GetComponent<Animator>();
        // Passing true includes inactive elements, since SetMoveList hides the ones a page does
        // not use.
        _moveElements = _moves.GetComponentsInChildren<MoveElement>(true);
    }

    private void Start()
    {
        _xpText.Clear(App.CachedPlayerData.XpPoints);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        SwipeChecker.Swipe -= OnSwipe;
    }

    protected override void Update()
    {
        base.Update();
        if (_selected != EventSystem.current.currentSelectedGameObject)
        {
            _selected = EventSystem.current.currentSelectedGameObject;
            if (_selected != null && _selected.GetComponent<MoveElement>() != null)
            {
                ShowMove(_selected.GetComponent<MoveElement>());
            }
        }
        // The axis is read every frame, but Next and Prev return while the header tween plays.
        // Holding the stick therefore changes the page about once per 0.5-second fade.
        if (Input.GetAxis("Horizontal") > 0 || Input.GetKeyDown(KeyCode.JoystickButton5))
        {
            Next();
        }
        else if (Input.GetAxis("Horizontal") < 0 || Input.GetKeyDown(KeyCode.JoystickButton4))
        {
            Prev();
        }
        if (Input.GetButtonDown("Submit"))
        {
            // Submit presses the buy button from any selection.
            _buyButton.OnSubmit(new BaseEventData(EventSystem.current));
        }
    }

    public override void Show()
    {
        base.Show();
        _hero.transform.localScale = Vector3.one;
        for (int i = 0; i < _moveElements.Length; i++)
        {
            _moveElements[i].Button.interactable = true;
        }
        SetMoveList(_pageIndex);
    }

    public override void Hide()
    {
        for (int i = 0; i < _moveElements.Length; i++)
        {
            _moveElements[i].Button.interactable = false;
        }
        // A zero scale hides the hero. Clearing the flags after stopping the demo means no key
        // stays pressed from a press cut short.
        _hero.transform.localScale = Vector3.zero;
        StopAllCoroutines();
        _hero.AttackKey = false;
        _hero.SpecialKey = false;
        _hero.JumpKey = false;
        _hero.ShootKey = false;
        _hero.RightKey = false;
        _animator.Play(0);
        base.Hide();
    }

    private void OnSwipe(SwipeDirection direction)
    {
        // A right swipe goes to the previous page and a left swipe to the next, via OnSubmit so
        // they act like a press.
        if (direction == SwipeDirection.Right)
        {
            _prevButton.OnSubmit(new BaseEventData(EventSystem.current));
        }
        else if (direction == SwipeDirection.Left)
        {
            _nextButton.OnSubmit(new BaseEventData(EventSystem.current));
        }
    }

    private void Next()
    {
        if (_tween != null && _tween.IsPlaying())
        {
            return;
        }
        _pageIndex++;
        // Pages wrap: with WeaponsCount 2, moving past page 2 returns to 0.
        if (_pageIndex > App.CachedPlayerData.WeaponsCount)
        {
            _pageIndex = 0;
        }
        ChangeMoveList(_pageIndex);
    }

    private void Prev()
    {
        if (_tween != null && _tween.IsPlaying())
        {
            return;
        }
        _pageIndex--;
        if (_pageIndex < 0)
        {
            _pageIndex = App.CachedPlayerData.WeaponsCount;
        }
        ChangeMoveList(_pageIndex);
    }

    private void ChangeMoveList(int pageIndex)
    {
        // Moves stay non-interactive during the fade; SetMoveList re-enables the ones in use.
        for (int i = 0; i < _moveElements.Length; i++)
        {
            _moveElements[i].Button.interactable = false;
        }
        // The content swaps only when the header is fully faded out. The moves group fades
        // alongside on an untracked tween.
        _tween = _headerText.DOFade(0, 0.25f).SetEase(Ease.Linear).OnComplete(() =>
        {
            SetMoveList(pageIndex);
            _tween = _headerText.DOFade(1, 0.25f).SetEase(Ease.Linear);
        });
        DOTween.To(() => _moves.alpha, a => _moves.alpha = a, 0, 0.25f).SetEase(Ease.Linear).OnComplete(() =>
        {
            DOTween.To(() => _moves.alpha, a => _moves.alpha = a, 1, 0.25f).SetEase(Ease.Linear);
        });
    }

    private void SetMoveList(int pageIndex)
    {
        var movesList = App.Moves[pageIndex];
        _headerText.text = Sl.GetValue(movesList.Name);
        _hero.SetWeapon(movesList.WeaponIndex);
        for (int i = 0; i < _moveElements.Length; i++)
        {
            // Elements past the page's move count are hidden.
            if (i >= movesList.Moves.Length)
            {
                _moveElements[i].gameObject.SetActive(false);
                continue;
            }
            _moveElements[i].gameObject.SetActive(true);
            _moveElements[i].Button.interactable = true;
            _moveElements[i].Set(movesList.Moves[i], _upgrades[movesList.Moves[i].UpgradeName]);
        }
        // The first move is selected and shown immediately.
        EventSystem.current.SetSelectedGameObject(_moveElements[0].gameObject);
        ShowMove(_moveElements[0]);
    }

    private void ShowMove(MoveElement element)
    {
        _lastElement = element;
        // Stopping the previous demo keeps two demos from driving the hero at once.
        StopAllCoroutines();
        // The level index is clamped into Levels, e.g. MoveLevel 5 with 3 levels demonstrates
        // index 2.
        StartCoroutine(DoMove(element.Move.Levels[Mathf.Clamp(element.MoveLevel, 0, element.Move.Levels.Length - 1)].Buttons, element.Move.State));
        string stateDescription = App.GetDescription(element.Move.State);
        _inAirText.text = string.IsNullOrEmpty(stateDescription) ? string.Empty : Sl.GetValue(stateDescription);
        _buttonsText.text = string.Empty;
        var currentButtons = element.GetLevel().Buttons;
        // Joins button descriptions with commas, e.g. three buttons give three entries separated
        // by two ", ".
        for (int i = 0; i < currentButtons.Length; i++)
        {
            _buttonsText.text += App.GetDescription(currentButtons[i]);
            if (i < currentButtons.Length - 1)
            {
                _buttonsText.text += ", ";
            }
        }
        // A level description replaces the joined button list.
        if (!string.IsNullOrEmpty(element.GetLevel().Description))
        {
            _buttonsText.text = element.GetLevel().Description;
        }
        // Fixed English tokens in the text are translated when a non-base language is active.
        if (Sl.CurrentLanguage != Sl.BaseLanguage)
        {
            _buttonsText.text = _buttonsText.text.Replace("Hold", Sl.GetValue("Hold"));
            _buttonsText.text = _buttonsText.text.Replace(" or ", Sl.GetValue(" or "));
            _buttonsText.text = _buttonsText.text.Replace("LEFT", Sl.GetValue("LEFT"));
            _buttonsText.text = _buttonsText.text.Replace("RIGHT", Sl.GetValue("RIGHT"));
        }
        // At max level the cost shows MAX, buying is off, and a description-based text is cleared.
        if (element.IsMaxLevel)
        {
            _costText.text = "MAX";
            _buyButton.interactable = false;
            if (!string.IsNullOrEmpty(element.GetLevel().Description))
            {
                _buttonsText.text = string.Empty;
            }
        }
        else
        {
            _costText.text = element.GetLevel().Cost.ToString();
            // Buying is enabled only if cached XP covers the cost.
            _buyButton.interactable = App.CachedPlayerData.XpPoints >= element.GetLevel().Cost;
        }
    }

    private IEnumerator DoMove(MoveButton[] buttons, MoveState state)
    {
        _hero.AttackKey = false;
        _hero.SpecialKey = false;
        _hero.JumpKey = false;
        _hero.ShootKey = false;
        _hero.RightKey = false;
        // The demo starts only from the stand state, after a further 0.1 seconds.
        while (!_hero.IsStandState)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(0.1f);
        while (true)
        {
            _animator.SetBool("Air State", state == MoveState.InAir);
            if (state == MoveState.Lying)
            {
                // A zero-damage hit with push (5, 1) sets up the lying demo, then 0.6 seconds pass
                // before the presses.
                _hero.Damage(0, new Vector2(5, 1), false, false);
                yield return new WaitForSeconds(0.6f);
            }
            for (int i = 0; i < buttons.Length; i++)
            {
                yield return StartCoroutine(PressKey(buttons[i], state == MoveState.InAir));
                yield return new WaitForSeconds(0.05f);
                // From the fourth press on, the pause grows with the index: i=3 adds 0.21 seconds
                // and i=4 adds 0.28.
                if (i > 2)
                {
                    yield return new WaitForSeconds(i * 0.07f);
                }
                // Air State is cleared after each press, so only the first press starts in the
                // air.
                _animator.SetBool("Air State", false);
            }
            // The loop repeats until StopAllCoroutines ends it, waiting for the stand state and
            // 0.5 seconds between repeats.
            while (!_hero.IsStandState)
            {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    private IEnumerator PressKey(MoveButton button, bool inAir)
    {
        // Each case holds one key flag for a fixed time. Holds last 2.5 seconds, and an attack tap
        // lasts 0.21 seconds in the air or 0.23 on the ground. A value with no case returns at
        // once.
        switch (button)
        {
            case MoveButton.Forward:
                _hero.RightKey = true;
                yield return new WaitForSeconds(0.05f);
                _hero.RightKey = false;
                break;
            case MoveButton.Attack:
                _hero.AttackKey = true;
                yield return new WaitForSeconds(inAir ? 0.21f : 0.23f);
                _hero.AttackKey = false;
                break;
            case MoveButton.HoldAttack:
                _hero.AttackKey = true;
                yield return new WaitForSeconds(2.5f);
                _hero.AttackKey = false;
                break;
            case MoveButton.Special:
                _hero.SpecialKey = true;
                yield return new WaitForSeconds(0.05f);
                _hero.SpecialKey = false;
                break;
            case MoveButton.Shoot:
                _hero.ShootKey = true;
                yield return new WaitForSeconds(0.1f);
                _hero.ShootKey = false;
                break;
            case MoveButton.HoldShot:
                _hero.ShootKey = true;
                yield return new WaitForSeconds(2.5f);
                _hero.ShootKey = false;
                break;
            case MoveButton.Standup:
                _hero.JumpKey = true;
                yield return new WaitForSeconds(0.05f);
                _hero.JumpKey = false;
                break;
        }
    }
}
