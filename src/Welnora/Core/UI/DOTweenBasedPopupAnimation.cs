/*
 * Plays code-assigned DOTween tweens for show and hide, and reports completion through the base
 * class delegates that PopupAnimationController listens to. When no tween is set, completion is
 * reported immediately, so the controller's wait still ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Welnora.Core.UI
{
    public class DOTweenBasedPopupAnimation : PopupAnimation
    {
        public Tween ShowTween
        {
            private get;
            set;
        }

        public Tween HideTween
        {
            private get;
            set;
        }

        void OnHideTweenComplete()
        {
            HideComplete();
        }

        void OnShowTweenComplete()
        {
            ShowComplete();
        }

        public override void Show()
        {
            if (ShowTween != null)
            {
                // The completion hook is attached before Play so the end of the tween is reported.
                ShowTween.OnComplete(OnShowTweenComplete);
                ShowTween.Play();
            }
            else
            {
                // Completes synchronously, inside the controller's loop.
                OnShowTweenComplete();
            }
        }

        public override void Hide()
        {
            if (HideTween != null)
            {
                HideTween.OnComplete(OnHideTweenComplete);
                HideTween.Play();
            }
            else
            {
                OnHideTweenComplete();
            }
        }
    }
}
