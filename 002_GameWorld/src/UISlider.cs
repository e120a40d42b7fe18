/*
 * A Slider that exposes its pointer enter, down, up and exit events as assignable callbacks.
 */
using System;
using DG.Tweening;
using UnityEngine.EventSystems;

public class UISlider : UnityEngine.UI.Slider
{
    /// <summary>
    /// These are plain delegate fields: assigning with = replaces any earlier listener, while +=
    /// adds one.
    /// </summary>
    public Action<PointerEventData> pointerEnter;
    public Action<PointerEventData> pointerDown;
    public Action<PointerEventData> pointerUp;
    public Action<PointerEventData> pointerExit;

    public override void OnPointerEnter(PointerEventData eventData)
    {
        // Each callback runs before the base Slider handling, so listeners see the event before
        // the slider reacts; unassigned callbacks are skipped.
        pointerEnter?.Invoke(eventData);
        base.OnPointerEnter(eventData);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        pointerDown?.Invoke(eventData);
        base.OnPointerDown(eventData);

    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        pointerUp?.Invoke(eventData);
        base.OnPointerUp(eventData);
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        pointerExit?.Invoke(eventData);
        base.OnPointerExit(eventData);
    }
}
