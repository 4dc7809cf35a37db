/*
 * Holds an ordered list of entries that map a key, used as an exit code, to a popup id. The first
 * entry is the popup a sequence starts with.
 */
using System.Collections.Generic;

namespace Welnora.Core.UI
{
	public class PopupSequence
	{
		public List< SequenceEntry > entries;

		public PopupSequence()
		{
			entries = new List< SequenceEntry >();
		}

		public void AddEntry( SequenceEntry entry )
		{
			entries.Add( entry );
		}

		/// <summary>
		/// Returns the first entry with a matching key, or null when there is none.
		/// </summary>
		public SequenceEntry GetSequenceEntryByKey( string key )
		{
			foreach( SequenceEntry entry in entries )
			{
				if( entry.Key == key )
				{
					return entry;
				}
			}

			return null;
		}
	}

	public class SequenceEntry
	{
		public string Key { get; set; }
		public string PopupId { get; set; }

		public SequenceEntry( string key, string popupId )
		{
			Key = key;
			PopupId = popupId;
		}
	}
}
