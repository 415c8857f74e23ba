/*
 * Tracks a style score. AddPoints moves Points, promotes or demotes one style level when a
 * threshold is crossed, and refreshes the fill bar; Update drains points each frame and, while a
 * level is active, adds weighted time to it for GetFinalLevel. A separate combo counter shows its
 * badge after a minimum count and clears after a pause without hits. A level of -1 means none has
 * been reached, and the level visuals are hidden then.
 */
using DG.Tweening;
using SimpleLocalization.Models;
using UnityEngine;
using UnityEngine.UI;

public class StyleCalculator : MonoBehaviour
{
    private Tweener _hitTween;
    /// <summary>
    /// Resting local position, reset before each level animation so a cut-off tween does not leave
    /// the image offset.
    /// </summary>
    private Vector3 _backPosition;
    private Tweener _comboImageTween;
    private Tweener _comboTextTween;
    /// <summary>
    /// Update clears the combo once more than _comboTimeToClear seconds pass after this time.
    /// </summary>
    private float _comboTime;
    private float[] _levelTimes;

    [SerializeField]
    private Image _backImage;
    [SerializeField]
    private Image _filledImage;
    [SerializeField]
    private Text _levelText;
    [SerializeField]
    private StyleLevel[] _levels;

    [SerializeField, Space(10)]
    private Image _comboImage;
    [SerializeField]
    private Text _comboText;

    private int _currentLevel = -1;

    [SerializeField]
    private int _minComboToShow = 3;
    [SerializeField]
    private float _comboTimeToClear = 5f;

    private void Awake ()
    {
        _backPosition = _backImage.transform.localPosition;

        _levelTimes = new float[_levels.Length];
        _backImage.gameObject.SetActive(false);
        _levelText.gameObject.SetActive(false);

        _comboImage.gameObject.SetActive(false);

        IsPointsEnabled = true;
	}

	private void Update ()
    {
        if (_currentLevel < 0)
        {
            // With no level, points decay at a fixed 0.5 per second, floored at zero, without
            // going through AddPoints, so there is no level check, no fill refresh, and
            // IsPointsEnabled is ignored.
            Points = Mathf.Clamp(Points - 0.5f * Time.deltaTime, 0, float.MaxValue);
        }
        else
        {
            _levelTimes[_currentLevel] += _levels[_currentLevel].TimeMultiplier * Time.deltaTime;
            // Negative amounts go through AddPoints so dropping below the threshold demotes; with
            // points disabled this does nothing while time still accumulates.
            AddPoints(-_levels[_currentLevel].DecreaseSpeed * Time.deltaTime);
        }

        if (Combo > 0 && Time.time - _comboTime > _comboTimeToClear)
        {
            ClearCombo();
        }
    }

    public bool IsPointsEnabled { get; set; }

    public int CurrentLevel { get { return _currentLevel; } }
    public float Points { get; private set; }
    public int Combo { get; private set; }

    public void AddPoints(float points)
    {
        if (!IsPointsEnabled)
            return;

        Points = Mathf.Clamp(Points + points, 0, float.MaxValue);

        if (points > 0)
        {
            // The shake runs only while a level is shown and its banner text is not; strength is
            // 30 per point, so 0.5 gives 15.
            if (!_levelText.gameObject.activeSelf && _backImage.gameObject.activeSelf)
            {
                if (_hitTween != null)
                    _hitTween.Complete();

                _hitTween = _backImage.transform.DOShakePosition(0.2f, points * 30, 60);
            }

            var nextLevel = GetNextLevel();
            // At most one promotion per call; the first test stops promotion past the top level,
            // since GetNextLevel then returns the top level itself.
            if (_currentLevel < _levels.Length - 1 && Points >= nextLevel.Points)
            {
                IncreaseStyleLevel(nextLevel);
            }
        }
        else if (_currentLevel >= 0 && Points < _levels[_currentLevel].Points)
        {
            DecreaseStyleLevel();
        }

        FillPoints();
    }

    /// <summary>
    /// Setting level 0 first lets DecreaseStyleLevel step down to -1 and hide the back image
    /// through its shrink animation. Level times are kept.
    /// </summary>
    public void ClearPoints()
    {
        _currentLevel = 0;
        Points = 0;
        DecreaseStyleLevel();
    }

    public void AddCombo()
    {
        // Caps at 999 and restarts the clear timer on every hit, even below the display minimum.
        Combo = Mathf.Clamp(Combo + 1, 0, 999);
        _comboTime = Time.time;

        if (Combo < _minComboToShow)
            return;

        // Only when hidden does the badge slide in from 300 units right and fade in; later hits
        // just update and pulse the text.
        if (!_comboImage.gameObject.activeSelf)
        {
            _comboImage.gameObject.SetActive(true);

            if (_comboImageTween != null)
                _comboImageTween.Complete(true);

            _comboImageTween = _comboImage.transform.DOLocalMoveX(300, 0.25f).From(true).SetEase(Ease.OutBack);
            DOTween.ToAlpha(() => _comboImage.color, c => _comboImage.color = c, 1, 0.25f).ChangeStartValue(0);
        }

        _comboText.text = Combo.ToString();

        if (_comboTextTween != null)
            _comboTextTween.Complete();

        _comboTextTween = _comboText.transform.DOScale(1.3f, 0.1f).SetLoops(2, LoopType.Yoyo);
    }

    public void ClearCombo()
    {
        if (Combo > App.CachedPlayerData.MaxCombo)
            App.ReportAchievement(AchievementType.MaxCombo, Combo, false);

        Combo = 0;

        if (_comboImageTween != null)
            _comboImageTween.Complete(true);

        // Captured so the completion callback can put the badge back after it slides 300 units
        // right and hides.
        Vector3 pos = _comboImage.transform.localPosition;
        _comboImageTween = _comboImage.transform.DOLocalMoveX(300, 0.5f).SetRelative(true).SetEase(Ease.InBack).OnComplete(() =>
        {
            _comboImage.gameObject.SetActive(false);
            _comboImage.transform.localPosition = pos;
        });

        DOTween.ToAlpha(() => _comboImage.color, c => _comboImage.color = c, 0, 0.5f).ChangeStartValue(1);
    }

    /// <summary>
    /// Returns the level where the most weighted time was spent; on a tie the higher level wins
    /// because of &gt;=, and with no level played the lowest one. Bonus is added and the result
    /// clamped into the level range.
    /// </summary>
    public int GetFinalLevel(int bonus = 0)
    {
        float time = 0;
        int level = 0;

        for (int i = 0; i < _levelTimes.Length; i++)
        {
            if (_levelTimes[i] > 0 && _levelTimes[i] >= time)
            {
                time = _levelTimes[i];
                level = i;
            }
        }

        // E.g. times {2, 5, 5} pick level 2 on the tie; with three levels, bonus 1 gives 3,
        // clamped to 2.
        return Mathf.Clamp(level + bonus, 0, _levels.Length - 1);
    }

    private void IncreaseStyleLevel(StyleLevel nextLevel)
    {
        _currentLevel++;
        // Adds two seconds' worth of the new level's decay as a cushion above its threshold;
        // DecreaseSpeed 1 adds 2 points.
        Points += _levels[_currentLevel].DecreaseSpeed * 2;

        _filledImage.sprite = _backImage.sprite = nextLevel.Image;
        var color = nextLevel.Color;
        _backImage.color = new Color(color.r, color.g, color.b, _backImage.color.a);
        _filledImage.color = new Color(color.r, color.g, color.b, _filledImage.color.a);

        _backImage.gameObject.SetActive(true);
        _levelText.text = Sl.GetValue(nextLevel.Text);

        _backImage.transform.localPosition = _backPosition;
        _backImage.transform.localScale = Vector3.one;

        // Slides left by the banner text's width, holds one second, then returns to the resting x
        // while the text fades in and out on the same timing.
        _backImage.transform.DOLocalMoveX(-_levelText.preferredWidth, 0.25f).SetRelative(true).SetEase(Ease.OutBack).OnComplete(() =>
        {
            _backImage.transform.DOLocalMoveX(_backPosition.x, 0.3f).SetEase(Ease.OutCubic).SetDelay(1);
        });

        _levelText.gameObject.SetActive(true);
        _levelText.color = new Color(nextLevel.Color.r, nextLevel.Color.g, nextLevel.Color.b, 0);
        _levelText.DOFade(1, 0.25f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            _levelText.DOFade(0, 0.3f).SetEase(Ease.OutCubic).SetDelay(1).OnComplete(() =>
            {
                _levelText.gameObject.SetActive(false);
            });
        });
    }

    private void DecreaseStyleLevel()
    {
        _currentLevel--;
        _backImage.transform.localPosition = _backPosition;
        _backImage.transform.localScale = Vector3.one;
        _levelText.gameObject.SetActive(false);
        // Shrinks to half, then hides if below level 0 or takes on the current level's look and
        // grows back; the callback reads _currentLevel when it runs.
        _backImage.transform.DOScale(0.5f, 0.15f).SetEase(Ease.InCubic).OnComplete(() =>
        {
            if (_currentLevel < 0)
            {
                _backImage.gameObject.SetActive(false);
            }
            else
            {
                _filledImage.sprite = _backImage.sprite = _levels[_currentLevel].Image;
                var color = _levels[_currentLevel].Color;
                _backImage.color = new Color(color.r, color.g, color.b, _backImage.color.a);
                _filledImage.color = new Color(color.r, color.g, color.b, _filledImage.color.a);

                _backImage.transform.DOScale(1, 0.15f).SetEase(Ease.OutBack);
            }
        });
    }

    private void FillPoints()
    {
        if (_currentLevel < 0)
        {
            _filledImage.fillAmount = 0;
        }
        else
        {
            int levelPoints = _levels[_currentLevel].Points;
            // Progress from this level's threshold to the next; e.g. thresholds 10 and 30 with 20
            // points give 0.5.
            _filledImage.fillAmount = (Points - levelPoints) / (GetNextLevel().Points - levelPoints);
        }
    }

    private StyleLevel GetNextLevel()
    {
        return _levels[Mathf.Clamp(_currentLevel + 1, 0, _levels.Length - 1)];
    }

    /// <summary>
    /// One level set in the Inspector: Points is the threshold to enter it, DecreaseSpeed the
    /// points lost per second while in it, and TimeMultiplier the weight of time spent in it.
    /// </summary>
    [System.Serializable]
    private class StyleLevel
    {
        [SerializeField]
        private Sprite _image;
        [SerializeField]
        private string _text;
        [SerializeField]
        private int _points = 10;
        [SerializeField]
        private float _decreaseSpeed = 1;
        [SerializeField]
        private float _timeMultiplier = 1;
        [SerializeField]
        private Color _color = Color.white;

        public int Points { get { return _points; } }
        public float DecreaseSpeed { get { return _decreaseSpeed; } }
        public float TimeMultiplier { get { return _timeMultiplier; } }
        public Sprite Image { get { return _image; } }
        public string Text { get { return _text; } }
        public Color Color { get { return _color; } }
    }
}
