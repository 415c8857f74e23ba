/*
 * Shows one upgradeable move as a button with a localized name, a level suffix and a cost colour.
 * Set stores the move and its level, then CheckCost colours the text by whether the player's XP
 * covers the next level, or marks it as maxed.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleLocalization.Models;

[RequireComponent(typeof(Button))]
public class MoveElement : MonoBehaviour {
	Button _button;
	Color _originColor;

	[SerializeField] Text _text;
	[SerializeField] Color _notEnoughColor = Color.gray;
	[SerializeField] Color _maxColor = Color.cyan;

	void Awake() {
		_originColor = _text.color;
	}

	public Button Button { get { return _button ?? (_button = GetComponent<Button>()); } }
	public Move Move { get; private set; }
	public int MoveLevel { get; private set; }
	public bool IsMaxLevel { get; private set; }

	public void Set(Move move, int level) {
		Move = move;
		MoveLevel = level;
		// A level past the last entry in Levels means the move is fully upgraded.
		IsMaxLevel = MoveLevel > Move.Levels.Length - 1;
		_text.text = Sl.GetValue(move.Name);
		if(Move.Levels.Length > 1 || Move.HasLevel) {
			// The shown number is level + 2, capped at Levels.Length + 1. For example, with 3
			// levels, level 0 shows "2" and a maxed level 3 shows "4".
			_text.text += " " + Mathf.Clamp(MoveLevel + 2, 2, Move.Levels.Length + 1);
		}
		CheckCost();
	}

	public MoveLevel GetLevel() {
		// The index is clamped, so a maxed move still returns its last level rather than running
		// past the array.
		return Move == null ? null : Move.Levels[Mathf.Clamp(MoveLevel, 0, Move.Levels.Length - 1)];
	}

	public void CheckCost() {
		var nextLevel = GetLevel();
		if(nextLevel == null) {
			_text.color = _originColor;
		} else if(IsMaxLevel) {
			_text.color = _maxColor;
		} else {
			_text.color = App.CachedPlayerData.XpPoints < nextLevel.Cost ? _notEnoughColor : _originColor;
		}
	}
}
