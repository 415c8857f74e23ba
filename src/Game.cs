/*
 * Runs one level of the game. Awake publishes the object as Instance. Start is a coroutine that
 * counts the attempt, picks the current level's data and builds its background and music. It then
 * plays the waves one after another, each waiting until all its enemies have been spawned and are
 * gone, and finishes with the end dialogs and the results. OnHeroHealthChange sums the damage
 * taken and ends the game when health reaches 0, Revive allows one revive, and Update opens the
 * pause window. Enemies report back through RemoveEnemy, which keeps the list of living enemies
 * that PlayWave waits on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The level: plays the current level's waves, then shows the results; handles the hero's death,
/// the revive and the pause.
/// </summary>
public class Game : MonoBehaviour
{
    [SerializeField] private HeroController _hero;
    [SerializeField] private CameraFollow _cameraFollow;
    [SerializeField] private DialogPanel _dialogPanel;
    [SerializeField] private StyleCalculator _styleCalculator;
    [SerializeField] private Gamepad _gamepad;
    [SerializeField] private SpriteRenderer _underground;
    /// <summary>
    /// _waveRange is the width of each fight area and _waveDistance the road between two areas.
    /// Wave i is centred at i times their sum: 0, 30, 60 with the defaults.
    /// </summary>
    [SerializeField] private float _waveRange = 20;
    [SerializeField] private float _waveDistance = 10;
    [Space(10)]
    [SerializeField] private Background[] _backgrounds;
    [SerializeField] private EnemyController[] _enemies;
    [SerializeField] private Antena _antena;
    [SerializeField] private MusicPlayer _musicPlayer;
    [SerializeField] private BossHealthBar _bossHealthBar;
    [SerializeField] private CompletedWindow _completedWindow;
    [SerializeField] private DefeatedWindow _defeatedWindow;
    [SerializeField] private PauseWindow _pauseWindow;
    /// <summary>
    /// Seconds between the hero's death and the defeated window.
    /// </summary>
    [SerializeField] private float _defeatDelay = 2;

    /// <summary>
    /// Living enemies of the current wave, added when created and removed by RemoveEnemy.
    /// </summary>
    private readonly List<EnemyController> _waveEnemies = new List<EnemyController>();
    private GameLevel _level;
    /// <summary>
    /// Enemies scheduled for the current wave but not yet created.
    /// </summary>
    private int _pendingEnemies;
    private float _startTime;
    /// <summary>
    /// The hero's health as last seen, used to measure each drop; _damage sums those drops over the
    /// level.
    /// </summary>
    private float _health;
    private float _damage;

    public static Game Instance { get; private set; }

    public HeroController Hero => _hero;
    public CameraFollow CameraFollow => _cameraFollow;
    public DialogPanel DialogPanel => _dialogPanel;
    public StyleCalculator StyleCalculator => _styleCalculator;
    public Gamepad Gamepad => _gamepad;
    public SpriteRenderer Underground => _underground;
    public float WaveRange => _waveRange;
    public float WaveDistance => _waveDistance;
    public bool GameOver { get; private set; }
    public bool WasRevived { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private IEnumerator Start()
    {
        App.LevelAtempts++;
        // The level's data is the CurrentGameLevel entry of App's current level list.
        _level = App.GetCurrentGameLevels()[App.CurrentGameLevel];
        _startTime = Time.time;

        Instantiate(_backgrounds[_level.Background]).Create(_level.Waves.Count);
        _musicPlayer.Play(_level.MusicIndex);
        // The button size comes from PlayerPrefs, which gives 0 when it was never saved.
        _gamepad.SetSize(PlayerPrefs.GetInt("ButtonsSize"));

        // Health is read before the handler is added, so the first change is compared with the
        // starting value.
        _health = _hero.Health;
        _hero.HealthChange += OnHeroHealthChange;

        for (var i = 0; i < _level.Waves.Count; i++)
        {
            // Each wave runs to its end before the next one starts.
            yield return StartCoroutine(PlayWave(_level.Waves[i], i * (_waveRange + _waveDistance)));
        }

        // The time is taken before the end dialogs, so reading them does not count against the
        // time rank.
        var seconds = Mathf.RoundToInt(Time.time - _startTime);
        yield return StartCoroutine(PlayDialogs(_level.EndDialogs));
        ShowResults(seconds);
    }

    private void Update()
    {
        // Nothing opens during a game over, and only on the frame the Pause button or Escape goes
        // down.
        if (GameOver || !(Input.GetButtonDown("Pause") || Input.GetKeyDown(KeyCode.Escape)))
            return;

        // A press while any window is open does nothing, so a pause cannot open on top of itself
        // or of an end window.
        if (_pauseWindow.gameObject.activeSelf || _completedWindow.gameObject.activeSelf || _defeatedWindow.gameObject.activeSelf)
            return;

        // A time scale of 0 freezes scaled time, so spawn delays waiting in WaitForSeconds stop
        // too. The callback given to the window restores a scale of 1 and the music.
        Time.timeScale = 0;
        _musicPlayer.Pause();
        _pauseWindow.Show(() =>
        {
            Time.timeScale = 1;
            _musicPlayer.UnPause();
        });
    }

    public void Invoke(UnityAction action, float seconds)
    {
        // The action runs after the given seconds of scaled game time, on a coroutine of this
        // object.
        StartCoroutine(InvokeAfter(action, seconds));
    }

    public void RemoveEnemy(EnemyController enemy)
    {
        // Taking the enemy out of the list is what lets PlayWave's fight loop end.
        _waveEnemies.Remove(enemy);
        Destroy(enemy.gameObject);
    }

    public void Revive()
    {
        // Only one revive per level; it refills health and clears GameOver.
        if (WasRevived)
            return;

        WasRevived = true;
        _hero.Health = _hero.MaxHealth;
        GameOver = false;
    }

    private IEnumerator InvokeAfter(UnityAction action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    private IEnumerator PlayWave(Wave wave, float center)
    {
        // After the first wave the camera follows the hero along the road until he reaches this wave's range.
        var zone = _cameraFollow.Zone;
        var road = _waveRange + _waveDistance;
        // With the defaults the road is 30. For the wave at 30, the zone starts at 15 and is 30
        // wider. The hero must reach x 20, the wave's left edge, before the zone narrows back to
        // its own width at x 30.
        _cameraFollow.Zone = new Rect(center - road * 0.5f, zone.y, zone.width + road, zone.height);
        while (_hero.transform.position.x < center - _waveRange * 0.5f)
            yield return null;
        _cameraFollow.Zone = new Rect(center, zone.y, zone.width, zone.height);

        yield return StartCoroutine(PlayDialogs(wave.Dialogs));

        if (wave.InstantElement != null)
        {
            // The instant enemy appears at once, at the centre or offset from it by
            // InstantElementPosition, and it can be given the boss bar.
            var x = wave.UseInstantElementPosition ? center + wave.InstantElementPosition : center;
            var enemy = CreateEnemy(wave.InstantElement.EnemyType, x);
            if (wave.BossHealthIcon >= 0)
                _bossHealthBar.Show(enemy, wave.BossHealthIcon);
        }

        if (wave.HasAntena)
            Instantiate(_antena).transform.position = new Vector3(center - _waveRange * 0.3f, 0);

        // Set before the spawns are scheduled, so the loop below cannot see zero while a spawn is
        // still waiting.
        _pendingEnemies = wave.Elements.Count;
        foreach (var element in wave.Elements)
        {
            // Enemies enter at an edge of the fight area, the centre plus or minus half the range:
            // x 40 or 20 for the wave at 30.
            var x = center + (element.FromRightSide ? 0.5f : -0.5f) * _waveRange;
            Invoke(() =>
            {
                CreateEnemy(element.EnemyType, x);
                _pendingEnemies--;
            }, element.Delay);
        }

        // The hero stays within the wave's range while it is fought.
        while (_pendingEnemies > 0 || _waveEnemies.Count > 0)
        {
            var position = _hero.transform.position;
            // For the wave at 30 the clamp keeps x within 20 to 40; y and z are left alone.
            _hero.transform.position = new Vector3(Mathf.Clamp(position.x, center - _waveRange * 0.5f, center + _waveRange * 0.5f), position.y, position.z);
            yield return null;
        }
    }

    private IEnumerator PlayDialogs(List<Dialog> dialogs)
    {
        // The panel calls back only when it had something to show.
        if (dialogs.Count == 0)
            yield break;

        var hidden = false;
        // The wait ends when the panel calls back after its dialogs are hidden.
        _dialogPanel.AddDialogs(dialogs, () => hidden = true);
        while (!hidden)
            yield return null;
    }

    private EnemyController CreateEnemy(EnemyType type, float x)
    {
        // _enemies is indexed by the enemy type's value. The new enemy starts at y 0 and joins the
        // wave's list.
        var enemy = Instantiate(_enemies[(int)type]);
        enemy.transform.position = new Vector3(x, 0);
        _waveEnemies.Add(enemy);
        return enemy;
    }

    private void OnHeroHealthChange(float health)
    {
        // Only drops count as damage taken; a body below zero takes no more.
        health = Mathf.Max(health, 0);
        // Example: a change from 100 to 70 adds 30 to _damage, a heal to 90 adds nothing, and a
        // fall to -5 counts as 0 and adds 90.
        if (health < _health)
            _damage += _health - health;
        _health = health;

        // The game ends once, at the first 0; further changes while it is over do nothing.
        if (health > 0 || GameOver)
            return;

        GameOver = true;
        Invoke(() => _defeatedWindow.Show(), _defeatDelay);
    }

    private void ShowResults(int seconds)
    {
        var timeRank = RankOf(_level.RankTimes, seconds);
        var damageRank = RankOf(_level.RankDamages, _damage);
        var styleRank = _styleCalculator.GetFinalLevel(_level.StyleRankBonus);
        // The three ranks are summed, divided by 4 as integers and clamped to 0 to 3. Ranks 3, 2
        // and 4 give 9 / 4 = 2, so the XP is RankPoints[2].
        var rank = Mathf.Clamp((timeRank + damageRank + styleRank) / 4, 0, 3);
        var xp = _level.RankPoints[rank];

        var data = App.LoadPlayerData();
        if (!data.LevelRanks.ContainsKey(App.CurrentDifficulty))
            data.LevelRanks[App.CurrentDifficulty] = new List<int>();
        var ranks = data.LevelRanks[App.CurrentDifficulty];

        // A first completion appends the rank; otherwise only a better rank replaces the stored
        // one and counts as a record. The level's index must be the count of stored ranks or lie
        // inside the list.
        var record = ranks.Count == App.CurrentGameLevel || rank > ranks[App.CurrentGameLevel];
        if (ranks.Count == App.CurrentGameLevel)
            ranks.Add(rank);
        else if (record)
            ranks[App.CurrentGameLevel] = rank;

        // Every level of a difficulty ranked unlocks the next one.
        var next = App.CurrentDifficulty + 1;
        // Once every level of this difficulty has a rank, the next difficulty gets an empty list.
        // That does not happen when it would be past 2 or when it already has a list.
        if (ranks.Count >= App.GetCurrentGameLevels().Count && next < 3 && !data.LevelRanks.ContainsKey(next))
            data.LevelRanks[next] = new List<int>();

        data.XpPoints += xp;
        App.SavePlayerData(data);

        // The four numbers follow the order of the window's rows. rank < 3 tells the window
        // whether the rank is below the top one.
        _completedWindow.SetData(seconds, new[] { timeRank, damageRank, styleRank, xp }, record, WasRevived, rank < 3, data.XpPoints);
        _completedWindow.Show();
    }

    // A rank is how many of the level's thresholds the value is at or under.
    private static int RankOf(int[] thresholds, float value)
    {
        var count = 0;
        foreach (var threshold in thresholds)
        {
            // Example: with thresholds 60, 90 and 120, a time of 100 seconds is at or under two of
            // them and gives rank 2.
            if (value <= threshold)
                count++;
        }
        return count;
    }
}
