/*
 * Drives one level button in the level-select grid. LevelSelectScreen calls Set with a level
 * index, a rank and whether it is the next level to play, and Set decides between a lock, a plain
 * number or a rank corner. Clicking stores the level in App, picks which scene to load and fades
 * the menu music through MenuScene.Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class LevelIcon : MonoBehaviour {
	Button _button;
	int _level;

	[SerializeField] Text _number;
	[SerializeField] Text _rank;
	[SerializeField] Image _rankCorner;
	[SerializeField] Image _lock;
	[SerializeField] Color[] _rankColors;

	void Awake() {
		// Level 0 on difficulties 0 and 1 loads the "Start Cartoons" scene instead of "Game"; on
		// higher difficulties it goes straight to "Game".
		Button.onClick.AddListener(() => {
			App.CurrentGameLevel = _level;
			if(_level == 0 && App.CurrentDifficulty < 2) {
				SceneLoader.LoadScene("Start Cartoons");
			} else {
				SceneLoader.LoadScene("Game");
			}
			MenuScene.Instance.FadeMusic();
		});
	}

	public Button Button { get { return _button ?? (_button = GetComponent<Button>()); } }

	/// <summary>
	/// A negative rank means the level has no rank yet. The lock then shows unless isCurrent is
	/// true, so only the next playable level stays open.
	/// </summary>
	public void Set (int level, int rank, bool isCurrent) {
		_level = level;
		_number.text = (level + 1).ToString("D");
		if(rank < 0) {
			_lock.gameObject.SetActive(!isCurrent);
			_rankCorner.gameObject.SetActive(false);
		} else {
			_lock.gameObject.SetActive(false);
			_rankCorner.gameObject.SetActive(true);
			// Rank 0 maps to 'D' and rank 3 maps to 'A'.
			_rank.text = "DCBA"[rank].ToString();
			if(rank < _rankColors.Length) {
				_rank.color = _rankColors[rank];
			}
		}
		// A locked icon hides its number and disables its button, so it cannot be clicked.
		_number.gameObject.SetActive(!_lock.gameObject.activeSelf);
		Button.enabled = !_lock.gameObject.activeSelf;
	}
}
