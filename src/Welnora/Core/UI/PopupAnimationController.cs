/*
 * Runs every PopupAnimation on the popup's GameObject in parallel, and tells the popup once all of
 * them have reported completion. Each animation's completion delegate resolves a promise.
 * Promise.All over those promises calls the popup's ShowComplete or HideComplete.
 */
using RSG;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Welnora.Core.UI
{
    public class PopupAnimationController : MonoBehaviour
    {
        private Popup _popup;
        private IList<PopupAnimation> _animations;

        public PopupAnimationController()
        {
        }

        void Awake()
        {
            _popup = GetComponent<Popup>();
            // Collects the animations only once, in Awake. Animations added later are not run.
            _animations = GetComponents<PopupAnimation>();

            _animations = _animations ?? new List<PopupAnimation>();
        }

        public PopupAnimation GetAnimationById( string id ) {
            // Returns null when no animation has the id. SingleOrDefault throws when two have it,
            // including two left on the shared "Default" id.
            return _animations.SingleOrDefault(popupAnimation => popupAnimation.id == id);
        }
        
        public void StartShowAnimation()
        {
            List<IPromise> showAnimationCompletePromises = new List<IPromise>();

            foreach (var popupAnimation in _animations)
            {
                var promise = new Promise();
                System.Action showCompleteAction = null;
                // A one-shot handler that removes itself, so repeated shows do not stack handlers
                // or resolve an already-resolved promise.
                showCompleteAction = () =>
                {
                    popupAnimation.ShowComplete -= showCompleteAction;
                    promise.Resolve();
                };
                // Subscribes before Show because an animation, such as one with no tween, may
                // complete synchronously inside Show.
                popupAnimation.ShowComplete += showCompleteAction;
                popupAnimation.Show();
                showAnimationCompletePromises.Add(promise);
            }
            // The popup's ShowComplete runs only after every animation's promise has resolved.
            Promise.All(showAnimationCompletePromises).Done(ShowAnimationEnd);
        }

        public void StartHideAnimation()
        {
            List<IPromise> hideAnimationCompletePromises = new List<IPromise>();

            foreach (var popupAnimation in _animations)
            {
                var promise = new Promise();
                System.Action hideCompleteAction = null;
                hideCompleteAction = () =>
                {
                    popupAnimation.HideComplete -= hideCompleteAction;
                    promise.Resolve();
                };
                popupAnimation.HideComplete += hideCompleteAction;
                popupAnimation.Hide();
                hideAnimationCompletePromises.Add(promise);
            }
            // Same pattern as the show path, ending in the popup's HideComplete.
            Promise.All(hideAnimationCompletePromises).Done(HideAnimationEnd);
        }

        void ShowAnimationEnd()
        {
            _popup.ShowComplete();
        }

        void HideAnimationEnd()
        {
            _popup.HideComplete();
        }
    }
}
