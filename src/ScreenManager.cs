/*
 * Switches between the screens that sit under this object, one at a time. Awake collects and hides
 * them all into static fields, so Show<T> and IsCurrent<T> can be called statically. Each switch
 * fades the _back image to opaque, swaps screens, then fades it out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class ScreenManager : MonoBehaviour {
	static ScreenManager _instance;
	static BaseScreen[] _menus;
	static BaseScreen _current;
	
	[SerializeField] Image _back;
	[SerializeField] float _transitionTime = 0.5f;

	void Awake() {
		_instance = this;
		// Passing true includes inactive children, so screens that start hidden are still found.
		_menus = GetComponentsInChildren<BaseScreen>(true);
		for(int i = 0; i < _menus.Length; i++) {
			_menus[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Show the specified menu.
	/// </summary>
	public static void Show<T>() where T : BaseScreen {
		BaseScreen screen = null;
		for(int i = 0; i < _menus.Length; i++) {
			// The comparison is on exact type, so a subclass of T does not match. If no screen
			// matches, the call does nothing.
			if(_menus[i].GetType() != typeof(T)) {
				continue;
			}
			screen = _menus[i];
			break;
		}
		_instance.Show(screen);
	}

	public static bool IsCurrent<T>() where T : BaseScreen {
		if(_current == null) {
			return false;
		}
		return _current.GetType() == typeof(T);
	}

	void Show(BaseScreen menu) {
		if(menu == null || menu == _current) {
			return;
		}
		var prev = _current;
		// _current is set before the fade, so IsCurrent reports the new screen while the
		// transition is still running.
		_current = menu;
		EventSystem.current.SetSelectedGameObject(null);
		
		_back.gameObject.SetActive(true);
		_back.color = new Color(_back.color.r, _back.color.g, _back.color.b, 0f);
		// Each half of the transition takes half of _transitionTime. The old screen hides and the
		// new one shows only while the backdrop fully covers them.
		_back.DOFade(1f, _transitionTime * 0.5f).SetEase(Ease.Linear).OnComplete(() => {
			if(prev != null) {
				prev.Hide();
			}
			_current.Show();
			_back.DOFade(0f, _transitionTime * 0.5f).SetEase(Ease.Linear).OnComplete(() => {
				_back.gameObject.SetActive(false);
			});
		});
	}
}
