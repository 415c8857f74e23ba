/*
 * Button subclass that keeps its own ordered callback lists for pointer click, up, down, enter and
 * exit, separate from the inherited onClick event. Each pointer override runs the base Button
 * handling first, then calls its list only when the button is interactable. Keyboard submit is not
 * overridden, so it raises only onClick. Text forwards to the first Text found in Awake, and
 * OnDestroy empties every list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyButton : Button
{
    /// <summary>
    /// Found in Awake on this object or an active child; the Text property throws if none was
    /// found.
    /// </summary>
    private Text _text;

    private readonly List<UnityEngine.Events.UnityAction> _onClickListeners = new List<UnityEngine.Events.UnityAction>();
    private readonly List<UnityEngine.Events.UnityAction> _onUpListeners = new List<UnityEngine.Events.UnityAction>();
    private readonly List<UnityEngine.Events.UnityAction> _onDownListeners = new List<UnityEngine.Events.UnityAction>();
    private readonly List<UnityEngine.Events.UnityAction> _onEnterListeners = new List<UnityEngine.Events.UnityAction>();
    private readonly List<UnityEngine.Events.UnityAction> _onExitListeners = new List<UnityEngine.Events.UnityAction>();

    #region Unity
    protected override void Awake()
    {
        base.Awake();

        _text = GetComponentInChildren<Text>();
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Drops the callbacks so the lists no longer hold references to their targets.
        RemoveAllListeners();
    }
    #endregion

    #region Interface
    public string Text
    {
        get
        {
            return _text.text;
        }
        set
        {
            _text.text = value;
        }
    }
    
    public bool IsHolded
    {
        get
        {
            // True only while the pointer holds the button down and it is interactable.
            return interactable && IsPressed();
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Duplicates are kept, so a callback added twice runs twice per event.
    /// </summary>
    public void AddOnClickListener(UnityEngine.Events.UnityAction callback)
    {
        _onClickListeners.Add(callback);
    }
    public void AddOnUpListener(UnityEngine.Events.UnityAction callback)
    {
        _onUpListeners.Add(callback);
    }
    public void AddOnDownListener(UnityEngine.Events.UnityAction callback)
    {
        _onDownListeners.Add(callback);
    }
    public void AddOnEnterListener(UnityEngine.Events.UnityAction callback)
    {
        _onEnterListeners.Add(callback);
    }
    public void AddOnExitListener(UnityEngine.Events.UnityAction callback)
    {
        _onExitListeners.Add(callback);
    }
    /// <summary>
    /// List.Remove drops only the first equal entry, so a callback added twice needs two calls;
    /// pass the same delegate that was added.
    /// </summary>
    public void RemoveOnClickListeners(UnityEngine.Events.UnityAction callback)
    {
        _onClickListeners.Remove(callback);
    }
    public void RemoveOnUpListeners(UnityEngine.Events.UnityAction callback)
    {
        _onUpListeners.Remove(callback);
    }
    public void RemoveOnDownListeners(UnityEngine.Events.UnityAction callback)
    {
        _onDownListeners.Remove(callback);
    }
    public void RemoveOnEnterListeners(UnityEngine.Events.UnityAction callback)
    {
        _onEnterListeners.Remove(callback);
    }
    public void RemoveOnExitListeners(UnityEngine.Events.UnityAction callback)
    {
        _onExitListeners.Remove(callback);
    }
    public void RemoveOnClickAllListeners()
    {
        _onClickListeners.Clear();
    }
    public void RemoveOnUpAllListeners()
    {
        _onUpListeners.Clear();
    }
    public void RemoveOnDownAllListeners()
    {
        _onDownListeners.Clear();
    }
    public void RemoveOnEnterAllListeners()
    {
        _onEnterListeners.Clear();
    }
    public void RemoveOnExitAllListeners()
    {
        _onExitListeners.Clear();
    }
    /// <summary>
    /// Clears all five lists; listeners on the inherited onClick are untouched.
    /// </summary>
    public void RemoveAllListeners()
    {
        _onClickListeners.Clear();
        _onUpListeners.Clear();
        _onDownListeners.Clear();
        _onEnterListeners.Clear();
        _onExitListeners.Clear();
    }
    #endregion

    #region Overrides
    public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        // The base call handles onClick on its own; this check gates only the custom list.
        if (!interactable)
        {
            return;
        }
        // A callback that adds or removes listeners of this same list while it runs makes the
        // foreach throw, since a List cannot change during enumeration.
        foreach (UnityEngine.Events.UnityAction callback in _onClickListeners)
        {
            callback();
        }
    }
    public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (!interactable)
        {
            return;
        }
        foreach (UnityEngine.Events.UnityAction callback in _onUpListeners)
        {
            callback();
        }
    }
    public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // Between this and OnPointerUp, IsHolded reads true while the button stays interactable.
        base.OnPointerDown(eventData);
        if (!interactable)
        {
            return;
        }
        foreach (UnityEngine.Events.UnityAction callback in _onDownListeners)
        {
            callback();
        }
    }
    public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        if (!interactable)
        {
            return;
        }
        foreach (UnityEngine.Events.UnityAction callback in _onEnterListeners)
        {
            callback();
        }
    }
    /// <summary>
    /// Exit listeners are skipped if the button became non-interactable during hover, so an enter
    /// call may go unmatched.
    /// </summary>
    public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        if (!interactable)
        {
            return;
        }
        foreach (UnityEngine.Events.UnityAction callback in _onExitListeners)
        {
            callback();
        }
    }
    #endregion
}
