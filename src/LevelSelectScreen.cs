/*
 * Pages the level grid for the current difficulty, with one icon per level slot and one indicator
 * dot per page. The page count is fixed in Awake from the level count, and Show picks a starting
 * page from the player's ranks. ShowPage clamps the target page, runs a slide and fade, and
 * refills the icons through SetPage halfway through. Prev and next buttons, joystick shoulder
 * buttons and swipes all route to ShowPage through the two buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class LevelSelectScreen : BaseScreen {
	/// <summary>
	/// Static, so the chosen page survives scene reloads. It is reset to -1 when the difficulty
	/// differs from _lastPageDifficulty.
	/// </summary>
	static int _lastPage = -1;
	static int _lastPageDifficulty;
	
	List<int> _ranks;
	LevelIcon[] _icons;
	Image[] _indicators;
	Tweener _tween;
	int _page = -1;

	[SerializeField] CanvasGroup _levels;
	[SerializeField] Button _prevButton;
	[SerializeField] Button _nextButton;
	[SerializeField] Transform _pageIndicator;
	[SerializeField] Button _upgradeButton;
	[SerializeField] Image _levelBack;
	[SerializeField] Sprite[] _levelBackSpites;

	protected override void Awake () {
		base.Awake();
		_backButton.onClick.AddListener(ScreenManager.Show<DifficultyScreen>);

		SwipeChecker.Swipe += OnSwipe;
		_prevButton.onClick.AddListener(() => ShowPage(_page - 1, true));
		_nextButton.onClick.AddListener(() => ShowPage(_page + 1, true));
		_upgradeButton.onClick.AddListener(ScreenManager.Show<UpgradeScreen>);

		_icons = _levels.GetComponentsInChildren<LevelIcon>(true);
		var pageIndicator = _pageIndicator.GetComponentInChildren<Image>();
		int levelCount = App.GetCurrentGameLevels().Count;
		// The number of pages is rounded up. For example, 30 levels with 12 icons gives 3 pages.
		// The existing dot becomes the first indicator and clones of it fill the rest.
		_indicators = new Image[Mathf.CeilToInt((float)levelCount / _icons.Length)];
		_indicators[0] = pageIndicator;
		for(int i = 1; i < _indicators.Length; i++) {
			_indicators[i] = Instantiate(pageIndicator);
			_indicators[i].transform.SetParent(_pageIndicator, false);
		}

		_upgradeButton.GetComponentInChildren<Text>().transform.DOScale(1.25f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
	}

	protected override void Update() {
		base.Update();
		// Joystick buttons 4 and 5 are submitted to the prev and next buttons, so they run the
		// same onClick handlers as taps.
		if(Input.GetKeyDown(KeyCode.JoystickButton4)) {
			_prevButton.OnSubmit(new BaseEventData(EventSystem.current));
		} else if(Input.GetKeyDown(KeyCode.JoystickButton5)) {
			_nextButton.OnSubmit(new BaseEventData(EventSystem.current));
		}
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		SwipeChecker.Swipe -= OnSwipe;
	}

	public override void Show () {
		base.Show();
		if(_lastPageDifficulty != App.CurrentDifficulty) {
			_lastPage = -1;
		}
		_lastPageDifficulty = App.CurrentDifficulty;
		_ranks = App.CachedPlayerData.LevelRanks[App.CurrentDifficulty];
		if(_lastPage == -1) {
			// With no remembered page, the screen opens on the page of the first unranked level.
			// For example, 12 ranks with 12 icons per page gives page 1.
			_lastPage = _ranks.Count / _icons.Length;
		}
		ShowPage(_lastPage, false);
	}

	void ShowPage(int index, bool withAnimation) {
		// Page changes are ignored while the slide tween plays, so rapid input cannot stack
		// animations.
		if(_tween != null && _tween.IsPlaying()) {
			return;
		}
		var prevPage = _page;
		// The upper clamp keeps the page at or below the page of the first unranked level. With 36
		// levels, 36 ranks and 12 icons, 36/12 = 3 is then cut to the last indicator, page 2.
		_page = Mathf.Clamp(index, 0, _ranks.Count / _icons.Length);
		if(_page >= _indicators.Length) {
			_page = _indicators.Length - 1;
		}

		// Stops swipes past either end from replaying the animation; Show still refills the icons.
		if(prevPage == _page && withAnimation) {
			return;
		}
		// The background sprite index is clamped, so pages beyond the sprite array reuse the last
		// sprite.
		var backIndex = Mathf.Clamp(_page, 0, _levelBackSpites.Length - 1);
		if(withAnimation) {
			// For a forward move (dir = +1), the grid slides to x = -500, SetPage refills it, then
			// it jumps to +500 and slides back to 0.
			var dir = Mathf.Sign(_page - prevPage);
			DOTween.To(() => _levels.alpha, a => _levels.alpha = a, 0f, 0.2f).SetEase(Ease.InCubic).OnComplete(() => {
				DOTween.To(() => _levels.alpha, a => _levels.alpha = a, 1f, 0.2f).SetEase(Ease.OutCubic);
			});
			_tween = _levels.transform.DOLocalMoveX(-500f * dir, 0.2f).SetEase(Ease.InCubic).OnComplete(() => {
				SetPage();
				_levels.transform.localPosition = new Vector3(500f * dir, _levels.transform.localPosition.y, _levels.transform.localPosition.z);
				_levels.transform.DOLocalMoveX(0f, 0.2f).SetEase(Ease.OutCubic);
			});
			_levelBack.DOColor(Color.black, 0.2f).OnComplete(() => {
				_levelBack.sprite = _levelBackSpites[backIndex];
				_levelBack.DOColor(Color.white, 0.2f);
			});
		} else {
			SetPage();
			_levelBack.sprite = _levelBackSpites[backIndex];
		}
		for(var i = 0; i < _indicators.Length; ++i) {
			if(_page == i) {
				_indicators[i].DOFade(1f, 0.35f).SetEase(Ease.OutBack);
				_indicators[i].transform.DOScale(0.4f, 0.35f).SetEase(Ease.OutBack);
			} else {
				_indicators[i].DOFade(0.7f, 0.25f).SetEase(Ease.Linear);
				_indicators[i].transform.DOScale(0.3f, 0.25f).SetEase(Ease.Linear);
			}
		}
	}

	void SetPage() {
		_lastPage = _page;
		var levels = App.GetCurrentGameLevels();
		for(int i = 0; i < _icons.Length; i++) {
			// For example, page 1 with 12 icons puts slot 3 at level 15. Slots past the last level
			// are hidden.
			var levelIndex = _page * _icons.Length + i;
			if(levelIndex > levels.Count - 1) {
				_icons[i].gameObject.SetActive(false);
			} else {
				_icons[i].gameObject.SetActive(true);
				var rank = -1;
				if(levelIndex < _ranks.Count) {
					rank = _ranks[levelIndex];
				}
				// The level whose index equals the rank count is the first one without a rank, and
				// it is flagged as current so it stays unlocked.
				_icons[i].Set(levelIndex, rank, levelIndex == _ranks.Count);
			}
		}
		if(InputModeChecker.InputMode == InputMode.Joystick) {
			// In joystick mode, the selected object is cleared after a refill.
			EventSystem.current.SetSelectedGameObject(null);
		}
	}

	void OnSwipe(SwipeDirection direction) {
		// A right swipe means previous page and a left swipe means next page, like dragging the
		// content.
		if(direction == SwipeDirection.Right) {
			_prevButton.OnSubmit(new BaseEventData(EventSystem.current));
		} else if(direction == SwipeDirection.Left) {
			_nextButton.OnSubmit(new BaseEventData(EventSystem.current));
		}
	}
}
