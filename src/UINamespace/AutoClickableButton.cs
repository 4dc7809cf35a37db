/*
 * Turns a UI button into a press-and-hold repeater. A press fires the single registered action at
 * once, then again every 0.2 seconds through an endlessly looping DOTween delayed call. Release,
 * pointer exit or disabling kills that tween.
 */
using System;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace UINamespace
{
	public class AutoClickableButton : UnityEngine.UI.Button, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler, IPointerDownHandler
	{
	    private Action OnClick;
	    private Tween tween;
	    private bool _started;

        /// <summary>
        /// Assignment replaces any earlier action instead of adding to it. With no action set, a
        /// press starts no repeating at all.
        /// </summary>
        public void AddListener(Action onClick)
	    {
	        OnClick = onClick;
	    }

	    public override void OnPointerEnter(PointerEventData eventData)
	    {
	        base.OnPointerEnter(eventData);
	    }
	    public override void OnPointerExit(PointerEventData pointerEventData)
	    {
	        base.OnPointerExit(pointerEventData);
	        KillTween();
	    }
	    public override void OnPointerUp(PointerEventData eventData)
	    {
	        base.OnPointerUp(eventData);
	        KillTween();
	    }
	    protected override void OnDisable()
	    {
	        base.OnDisable();
	        KillTween();
	    }

	    public override void OnPointerDown(PointerEventData eventData)
	    {
	        base.OnPointerDown(eventData);
	        if (OnClick != null)
	        {
	            KillTween();
	            _started = true;
	            SendOnClickEvent();
	            tween = DOVirtual.DelayedCall(0.2f, () =>
	            {
	                SendOnClickEvent();
	            }).SetLoops(-1).Play();
	        }
	    }

	    private void SendOnClickEvent()
	    {
	        // Checked on every repeat, so making the button non-interactable mid-hold suppresses
	        // the action while the tween keeps running.
	        if (interactable)
	        {
	            OnClick.Invoke();
	        }
	    }
        private void KillTween()
        {
            if (tween == null) return;
            tween.Kill();
        }
    }
}
