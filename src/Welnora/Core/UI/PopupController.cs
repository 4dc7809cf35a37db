/*
 * Holds named popup sequences and starts them through a SequencePlayer bound to the sibling
 * PopupManager. Only one sequence may run at a time. The exit-code constants are the values that
 * SequencePlayer interprets when a popup hides.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Welnora.Core.UI
{
	/// <summary>
	/// Guarantees the PopupManager that Start looks up.
	/// </summary>
	[RequireComponent(typeof(PopupManager))]
	public class PopupController : MonoBehaviour
	{
		public const string ExitCodeStart = "start";
		public const string ExitCodeClose = "close";
		public const string ExitCodeBack = "back";
		public const string ExitCodeCancel = "cancel";
		public const string ExitCodeSubmit = "submit";

		protected Dictionary<string, PopupSequence> _sequences;
		private PopupManager _popupManager;
		private SequencePlayer _sequencePlayer;

		public PopupController()
		{
		}

		private void Start()
		{
			_popupManager = gameObject.GetComponent<PopupManager>();
			InitPopupSequences();
		}

		/// <summary>
		/// Overrides must call the base first and then add to _sequences. Otherwise the player and
		/// the dictionary are null.
		/// </summary>
		protected virtual void InitPopupSequences()
		{
			_sequencePlayer = new SequencePlayer(_popupManager);
			_sequences = new Dictionary<string, PopupSequence>();
		}

		public void StartPopupSequence(string name)
		{
			PopupSequence sequence;
			// TryGetValue leaves sequence null for an unknown name, and the check below turns that
			// into an exception.
			_sequences.TryGetValue(name, out sequence);
			if (sequence == null)
			{
				throw new Exception("There is no sequence with such name");
			}
			// A second start while a sequence runs throws rather than interrupting it.
			if (!_sequencePlayer.IsCompleted)
			{
				throw new Exception("There is incomplete sequence. name : " + name);
			}
			_sequencePlayer.StartSequence(sequence);
		}
	}
}
