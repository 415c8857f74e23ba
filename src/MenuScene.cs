/*
 * Boots the menu scene. It publishes itself as Instance, initialises App, applies the stored audio
 * settings and opens the first screen. On the first load per run it shows the main screen and
 * polls cloud sync; on later loads it goes straight to level select.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class MenuScene : MonoBehaviour {
	public static MenuScene Instance {
		get; private set;
	}

	[SerializeField] AudioMixer _audioMixer;
	[SerializeField] AudioSource _music;
	[SerializeField] Transform _syncPanel;

	/// <summary>
	/// Static, so it stays false after the first menu load and later returns to the menu skip the
	/// main screen.
	/// </summary>
	static bool _firstTime = true;

	void Awake() {
		Instance = this;
		App.Init();
		App.LevelAtempts = 0;
	}

	void Start() {
		// Missing PlayerPrefs keys read as 0, so music and sounds start muted unless they were
		// stored as 1.
		SetMusic(PlayerPrefs.GetInt("Music") == 1);
		SetSounds(PlayerPrefs.GetInt("Sounds") == 1);

		if(_firstTime) {
			ScreenManager.Show<MainScreen>();
			StartCoroutine(CheckUpdates());
		} else {
			ScreenManager.Show<LevelSelectScreen>();
		}
		_firstTime = false;
	}

	public  void SetMusic(bool isEnabled) {
		// 0 dB plays at full mixer level and -80 dB silences the group.
		_audioMixer.SetFloat("Music", isEnabled ? 0 : -80);
	}

	public void SetSounds(bool isEnabled) {
		_audioMixer.SetFloat("Sounds", isEnabled ? 0 : -80);
	}

	public void FadeMusic() {
		if(_music != null) {
			_music.DOFade(0f, 0.25f).SetEase(Ease.Linear);
		}
	}

	IEnumerator CheckUpdates() {
		yield return new WaitForSeconds(1.75f);
		// Sync is retried while the main screen stays current. Fail waits 0.5 s, while a cloud
		// load or an ignore ends the loop.
		while(ScreenManager.IsCurrent<MainScreen>()) {
			var result = App.SyncPlayerDataWithCloud();
			if(result == CloudSyncResult.SaveFromCloud) {
				yield return new WaitForSeconds(0.5f);
				_syncPanel.gameObject.SetActive(true);
				// The panel rises from 150 units below, waits 3 s, drops back and is deactivated.
				_syncPanel.DOLocalMoveY(-150f, 0.5f).From(true).SetEase(Ease.OutBack).OnComplete(() => {
					_syncPanel.DOLocalMoveY(-150f, 0.5f).SetRelative().SetEase(Ease.InCubic).SetDelay(3f).OnComplete(() => _syncPanel.gameObject.SetActive(false));
				});
				yield break;
			} else if(result == CloudSyncResult.IgnoreCloudSave) {
				yield break;
			} else if(result == CloudSyncResult.Fail) {
				yield return new WaitForSeconds(0.5f);
			}
		}
	}
}
