// Stand-in for the Unity engine's UI (not Unity's code): graphics, selectables and buttons, the event system.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void RemoveAllListeners() { _listeners.Clear(); }

        public void Invoke()
        {
            foreach (var listener in _listeners.ToArray())
                listener();
        }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        [SerializeField] float _alpha = 1;
        [SerializeField] bool _interactable = true;
        [SerializeField] bool _blocksRaycasts = true;

        public float alpha { get { return _alpha; } set { _alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return _interactable; } set { _interactable = value; } }
        public bool blocksRaycasts { get { return _blocksRaycasts; } set { _blocksRaycasts = value; } }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// Unity's SetSelectedGameObject also sends deselect to the old selection and select to the
        /// new one; this stub only stores the object.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        internal override void EngineEnable() { current = this; }

        internal override void EngineDisable()
        {
            if (current == this)
                current = null;
        }

        // Submit goes to the selected button, as the engine's input module sends it; a press of a move axis moves
        // the selection to the next (down, right) or previous (up, left) selectable that keys can reach, in screen order.
        void Update()
        {
            if (Input.GetButtonDown("Submit") && currentSelectedGameObject != null)
                currentSelectedGameObject.GetComponent<UI.Button>()?.OnSubmit(new BaseEventData(this));
            var step = Input.GetButtonDown("Vertical") ? -Math.Sign(Input.GetAxis("Vertical")) : Input.GetButtonDown("Horizontal") ? Math.Sign(Input.GetAxis("Horizontal")) : 0;
            if (step == 0 || currentSelectedGameObject == null)
                return;
            // Here the order is the roots' order in Engine.objects, then depth first through their
            // children, with no positions used; Unity's automatic navigation picks the selectable
            // nearest in the pressed direction.
            var reachable = Engine.objects.Where(o => o.transform.parent == null).SelectMany(o => o.GetComponentsInChildren<UI.Selectable>())
                .Where(s => s.gameObject == currentSelectedGameObject || (s.IsActive() && s.IsInteractable() && s.navigation.mode != UI.Navigation.Mode.None)).ToList();
            var current = reachable.FindIndex(s => s.gameObject == currentSelectedGameObject);
            if (current >= 0 && current + step >= 0 && current + step < reachable.Count)
                SetSelectedGameObject(reachable[current + step].gameObject);
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        [SerializeField] Color _color = Color.white;

        public virtual Color color { get { return _color; } set { _color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        [SerializeField] Sprite _sprite;
        [SerializeField] float _fillAmount = 1;

        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : Graphic
    {
        [SerializeField] string _text = "";
        const int FontSize = 14;

        public virtual string text { get { return _text; } set { _text = value ?? ""; } }
        /// <summary>
        /// Unity measures this with the font; here every character counts as half of the fixed font
        /// size, so five characters give 35.
        /// </summary>
        public float preferredWidth { get { return _text.Length * FontSize * 0.5f; } }
    }

    public class GraphicRaycaster : UIBehaviour { }

    public struct Navigation
    {
        public enum Mode { None, Automatic }

        public Mode mode { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool _interactable = true;
        [SerializeField] Navigation _navigation = new Navigation { mode = Navigation.Mode.Automatic };
        bool _pointerDown;

        public static List<Selectable> allSelectables { get; private set; } = new List<Selectable>();

        public bool interactable { get { return _interactable; } set { _interactable = value; } }
        public Navigation navigation { get { return _navigation; } set { _navigation = value; } }

        internal override void EngineEnable() { allSelectables.Add(this); }

        internal override void EngineDisable()
        {
            allSelectables.Remove(this);
            _pointerDown = false;
        }

        public virtual bool IsInteractable()
        {
            if (!_interactable)
                return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                    return false;
            }
            return true;
        }

        protected bool IsPressed() { return IsActive() && _pointerDown; }

        /// <summary>
        /// Unity's Select returns at once when EventSystem.current is null; this stub has no such
        /// check and throws.
        /// </summary>
        public virtual void Select() { EventSystem.current.SetSelectedGameObject(gameObject); }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject);
            _pointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData) { _pointerDown = false; }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        void Press()
        {
            if (IsActive() && IsInteractable())
                onClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData) { Press(); }
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }
}
