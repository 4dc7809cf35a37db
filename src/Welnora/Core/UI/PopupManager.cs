/*
 * Finds and registers named child popups on Start through the subclass's RegisterPopups, then
 * serves them by type or by id. An unknown lookup throws instead of returning null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Welnora.Core.UI
{
	public abstract class PopupManager : MonoBehaviour
	{
		protected List< Popup > popups;

		protected PopupManager () {}

		private void Start()
		{
			popups = new List< Popup >();
			RegisterPopups();
		}

		protected void RegisterPopup(string name)
		{
			Popup popup = transform.Find(name).GetComponent< Popup >();
			// A child without a Popup component is skipped.
			if (popup)
			{
				// The child's name becomes the id that sequences refer to.
				popup.Id = name;
				popups.Add(popup);
			}
		}

		/// <summary>
		/// Returns the first registered popup of type T or a subclass of it, in registration order.
		/// </summary>
		public T GetPopup<T>( )where T: Popup
		{
			foreach(Popup popup in popups)
			{
				if (popup is T)
				{
					return popup as T;
				}
			}

			throw new Exception("There is no such popup");
		}

		public Popup GetPopupById(string id)
		{
			foreach(Popup popup in popups)
			{
				if (popup.Id == id)
				{
					return popup;
				}
			}

			throw new Exception("There is no popup with id = " + id);
		}

		protected abstract void RegisterPopups();
	}
}
