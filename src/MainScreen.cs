/*
 * Runs the title screen. Start plays a timed intro: the logo pops in, a boom sound plays, the
 * frame and buttons fade in, and the hero and enemy animators slow to a freeze. The story, options
 * and exit buttons route through ScreenManager or quit. Show and Hide move the characters back to
 * their stored spot or 30 units to the left.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class MainScreen : BaseScreen {
	[SerializeField] [Space]
	Button _storyButton;
	[SerializeField] Button _optionsButton;
	[SerializeField] Button _moreGamesButton;
	[SerializeField] Button _exitButton;
	[SerializeField] Transform _characters;
	[SerializeField] Animator _heroAnimator;
	[SerializeField] Animator _enemyAnimator;
	[SerializeField] Transform _logo;
	[SerializeField] CanvasGroup _buttons;
	[SerializeField] Image _frame;
	[SerializeField] Image _black;
	[SerializeField] AudioSource _boom;

	Vector3 _charactersPosition;

	protected override void Awake() {
		base.Awake();
		_charactersPosition = _characters.position;
		_storyButton.onClick.AddListener(() => {
			ScreenManager.Show<DifficultyScreen>();
			// A custom analytics event records the input mode in use when story mode is entered.
			Analytics.CustomEvent("Input", new Dictionary<string, object>() {
				{"Type", InputModeChecker.InputMode.ToString()}
			});
		});
		_optionsButton.onClick.AddListener(ScreenManager.Show<OptionsScreen>);
        _moreGamesButton.onClick.AddListener(() =>
        {
        });
		_exitButton.onClick.AddListener(Application.Quit);
	}

	void Start() {
		// Tweens created while the default update type is Fixed run on the fixed step. The default
		// is set back to Normal at the end of Start, so other tweens are not affected.
		DOTween.defaultUpdateType = UpdateType.Fixed;
		_logo.DOScale(0f, 0.5f).From().SetEase(Ease.OutElastic).SetDelay(0.7f);
		// The buttons ignore clicks until their fade-in starts after its 1.5 s delay.
		_buttons.blocksRaycasts = false;
		DOTween.To(() => _buttons.alpha, a => _buttons.alpha = a, 0f, 1.5f).From().SetEase(Ease.Linear).SetDelay(1.5f).OnStart(() => _buttons.blocksRaycasts = true);
		DOTween.ToAlpha(() => _frame.color, c => _frame.color = c, 0f, 1f).From().SetEase(Ease.Linear).SetDelay(0.7f);
		// This zero-length relative move does not change the position. It acts as a timer that
		// plays the boom 0.65 s in.
		transform.DOMoveX(0f, 0f).OnStart(() => _boom.Play()).SetRelative().SetDelay(0.65f);

		_heroAnimator.gameObject.SetActive(true);
		_enemyAnimator.gameObject.SetActive(true);

		// Both animators start at 0.75 speed and drop to 0.005 over 1 s. After a further 7 s they
		// ease to 0 over 3 s, leaving the characters frozen.
		_heroAnimator.speed = _enemyAnimator.speed = 0.75f;
		DOTween.To(() => _heroAnimator.speed, s => _heroAnimator.speed = s, 0.005f, 1f).SetDelay(0.75f).SetEase(Ease.OutExpo).OnComplete(() => {
			DOTween.To(() => _heroAnimator.speed, s => _heroAnimator.speed = s, 0f, 3f).SetDelay(7f).SetEase(Ease.Linear).SetUpdate(UpdateType.Fixed);
		});
		DOTween.To(() => _enemyAnimator.speed, s => _enemyAnimator.speed = s, 0.005f, 1f).SetDelay(0.75f).SetEase(Ease.OutExpo).OnComplete(() => {
			DOTween.To(() => _enemyAnimator.speed, s => _enemyAnimator.speed = s, 0f, 3f).SetDelay(7f).SetEase(Ease.Linear).SetUpdate(UpdateType.Fixed);
		});
		DOTween.defaultUpdateType = UpdateType.Normal;
	}

	public override void Show() {
		base.Show();
		_characters.position = _charactersPosition;
	}

	public override void Hide() {
		base.Hide();
		_characters.position = _charactersPosition - new Vector3(30f, 0f, 0f);
	}
}
