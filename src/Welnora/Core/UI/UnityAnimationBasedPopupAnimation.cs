/*
 * Drives a popup's show or hide through Animator triggers. Completion is reported only when the
 * animation clips call the *_ANIMATOR methods through animation events. The _isShowing flag
 * ensures an end event from a direction that has since been reversed is not reported.
 */
using UnityEngine;

namespace Welnora.Core.UI
{
    [RequireComponent(typeof(Animator))]
    public class UnityAnimationBasedPopupAnimation : PopupAnimation
    {
        /// <summary>
        /// Trigger names must match parameters in the Animator controller.
        /// </summary>
        public string showTriggerName = "Show";
        public string hideTriggerName = "Hide";

        /// <summary>
        /// Set by Show and Hide. If Hide is called mid-show, a later ShowEnd event is ignored and
        /// only HideEnd completes.
        /// </summary>
        protected bool _isShowing;
        Animator _animator;

        bool _hasIdleState;

        public UnityAnimationBasedPopupAnimation()
        {
        }

        public void enableAnimator(bool enable){
            _animator.enabled = enable;
        }

        /// <summary>
        /// Called from the base class Awake, so the Animator is cached before Show or Hide can be
        /// used.
        /// </summary>
        protected override void Initialize()
        {
            _animator = GetComponent<Animator>();
        }

        public override void Show()
        {
            _isShowing = true;
            _animator.SetTrigger(showTriggerName);
        }

        public override void Hide()
        {
            _isShowing = false;
            _animator.SetTrigger(hideTriggerName);
        }

        /// <summary>
        /// Empty hooks that animation events can call; subclasses may override them.
        /// </summary>
        protected virtual void ShowStart_ANIMATOR()
        {
        }

        protected virtual void HideStart_ANIMATOR()
        {
        }

        //called by animator when showing is complete
        protected virtual void ShowEnd_ANIMATOR()
        {
            if (_isShowing)
            {
                ShowComplete();
            }
        }

        //called by animator when hiding is complete
        protected virtual void HideEnd_ANIMATOR()
        {
            if (!_isShowing)
            {
                HideComplete();
            }
        }
    }
}
