/*
 * Plays a PopupSequence by showing popups and reacting to each one's hide exit code. "close" ends
 * the sequence, and "back" returns to the previous popup. Any other code is looked up as an entry
 * key to choose the next popup. A history list of ids supports the back navigation.
 */
using System.Collections.Generic;

namespace Welnora.Core.UI
{
	public class SequencePlayer
	{
		private PopupSequence _sequence;
		private PopupManager _popupManager;
		private List< string > _popupsHistory;
		private Popup _currentPopup;

		public bool IsCompleted { get; private set; }

		public SequencePlayer(PopupManager popupManager)
		{
			IsCompleted = true;
			_popupManager = popupManager;
		}

		public void StartSequence(PopupSequence sequence)
		{
			_popupsHistory = new List<string>();
			IsCompleted = false;
			_sequence = sequence;
			// The sequence always starts at entries[0]. An empty sequence throws here.
			ShowPopup(sequence.entries[0].PopupId);
		}

		private void ShowPopup(string popupId)
		{
			_popupsHistory.Add(popupId);
			_currentPopup = _popupManager.GetPopupById(popupId);
			// The handler is attached before Show and removed when the popup hides, so each popup
			// notifies the player once per visit.
			_currentPopup.HideEndEvent += OnCurrentPopupHideEnd;
			_currentPopup.Show();
		}

		private void OnCurrentPopupHideEnd(string exitCode)
		{
			_currentPopup.HideEndEvent -= OnCurrentPopupHideEnd;
			// && binds tighter than ||, so the sequence completes on "close", or on "back" from
			// the first popup.
			if (exitCode == PopupController.ExitCodeClose || exitCode == PopupController.ExitCodeBack && _popupsHistory.Count == 1)
			{
				IsCompleted = true;
			}
			else if (exitCode == PopupController.ExitCodeBack)
			{
				// Trace: history [A, B, C], back from C. C is removed, leaving [A, B], and B is
				// taken. Removing B leaves [A], and ShowPopup(B) adds it back to give [A, B].
				_popupsHistory.RemoveAt(_popupsHistory.Count - 1);
				string popupId = _popupsHistory[_popupsHistory.Count - 1];
				_popupsHistory.RemoveAt(_popupsHistory.Count - 1);
				ShowPopup(popupId);
			}
			else
			{
				SequenceEntry entry = _sequence.GetSequenceEntryByKey(exitCode);
				ShowPopup(entry.PopupId);
			}
		}
	}
}
