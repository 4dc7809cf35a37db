/*
 * Runs an optional code-assigned action on show or hide, then reports completion after a fixed
 * delay in seconds using a DOTween delayed call. The delay does not depend on how long the
 * action's own effect lasts.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Welnora.Core.UI
{
    public class DelayBasedPopupAnimation : PopupAnimation
    {
        public float showDelay = 1;
        public float hideDelay = 1;

        public Action ShowAction { private get; set; }
        public Action HideAction { private get; set; }

        public override void Show()
        {
            if (ShowAction != null)
            {
                ShowAction();
            }

            // With showDelay = 1, ShowComplete fires one second after Show.
            DOVirtual.DelayedCall(showDelay, () => { ShowComplete(); }).Play();
        }

        public override void Hide()
        {
            if (HideAction != null)
            {
                HideAction();
            }

            DOVirtual.DelayedCall(hideDelay, () => { HideComplete(); }).Play();
        }
    }
}
