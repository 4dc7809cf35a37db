/*
 * Base popup that moves through hidden → showing → shown → hiding → hidden. Show activates the
 * object, blocks the interaction groups and starts every animation on it. The controller's
 * ShowComplete callback unblocks the groups and raises ShowEndEvent. Hide records an exit code and
 * blocks input. HideComplete then raises HideEndEvent with that code and deactivates the object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Welnora.Core.UI
{
	public class Popup : MonoBehaviour
	{
		public const string StatusShowing = "showing";
		public const string StatusShown = "shown";
		public const string StatusHiding = "hiding";
		public const string StatusHidden = "hidden";
		/// <summary>
		/// Both events start as no-ops, so raising them never meets null.
		/// </summary>
		public event Action ShowEndEvent = () => { };
		public event Action<string> HideEndEvent = (string a) => { };
		protected IList< IUIInteractionGroup > _interactionGroups;

		public string Id { get; set; }
		public string ExitCode { get; private set; }
		protected PopupAnimationController AnimationController { get; private set; }
		public string Status { get; private set; }
		protected string CustomStatus { get; set; }

		public virtual void Awake()
		{
			Initialize();
			gameObject.SetActive(false);
			Status = Popup.StatusHidden;
		}

		private void Initialize()
		{
			InitAnimationController();
			// Only IUIInteractionGroup components on this same GameObject are collected.
			_interactionGroups = GetComponents<IUIInteractionGroup>();
		}

		private void InitAnimationController()
		{
			// AddComponent runs the controller's Awake at once, while the object is still active,
			// so the controller collects its animations before the popup deactivates itself.
			AnimationController = gameObject.AddComponent(typeof(PopupAnimationController)) as PopupAnimationController;
		}

		public virtual void Show()
		{
			Status = Popup.StatusShowing;
			// The popup is activated before the animation starts, so the animation components can
			// run.
			gameObject.SetActive(true);
			DisableInteractables();
			AnimationController.StartShowAnimation();
		}

		public virtual void Hide(string exitCode = "close") {
			Status = Popup.StatusHiding;
			// Stored so HideComplete can pass it to HideEndEvent after the animation ends.
			ExitCode = exitCode;
			DisableInteractables();
			AnimationController.StartHideAnimation();
			CustomStatus = string.Empty;
		}

		public virtual void HideComplete()
		{
			Status = Popup.StatusHidden;
			// Raised before deactivation, so a listener such as SequencePlayer can show the next
			// popup.
			HideEndEvent(ExitCode);
			gameObject.SetActive(false);
		}

		public virtual void ShowComplete()
		{
			Status = Popup.StatusShown;
			EnableInteractables();
			ShowEndEvent();
		}

		protected virtual void EnableInteractables()
		{
			foreach( IUIInteractionGroup uIInteractionGroup in _interactionGroups )
			{
				uIInteractionGroup.EnableInteractables();
			}
		}
			
		protected virtual void DisableInteractables()
		{
			foreach( IUIInteractionGroup uIInteractionGroup in _interactionGroups )
			{
				uIInteractionGroup.DisableInteractables();
			}
		}
	}
}
