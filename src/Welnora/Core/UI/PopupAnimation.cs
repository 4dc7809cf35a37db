/*
 * Base for one show or hide animation component on a popup. A subclass implements Show and Hide
 * and must invoke ShowComplete or HideComplete when it is done. The id lets a controller look up a
 * specific animation.
 */
using System;
using UnityEngine;

namespace Welnora.Core.UI
{
    public abstract class PopupAnimation : MonoBehaviour
    {
        public static string DefaultId = "Default";

        public Action ShowComplete = () => { };
        public Action HideComplete = () => { };
        public string id = DefaultId;

        /// <summary>
        /// Routes Awake through Initialize so subclasses can set up without hiding Awake.
        /// </summary>
        void Awake()
        {
            Initialize();
        }
        protected virtual void Initialize()
        {
        }
        public abstract void Show();
        public abstract void Hide();
    }
}
