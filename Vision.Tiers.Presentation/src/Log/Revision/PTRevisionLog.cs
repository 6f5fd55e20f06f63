using System;
using System.Security.Principal;

using Vision.Common;
using Vision.Common.Storage;

namespace Vision.Tiers.Presentation.Log.Revision
{
	/// <summary>
	/// One entry of a revision session's log (for example an approval with its reason) and the
	/// stores and messages that it covers.
	/// </summary>
	public class PTRevisionLog
	{
		private PTRevisionSession _Session;
		private ItemPrimaryKey2 _EntryID;

		internal PTRevisionLog(PTRevisionSession session, RevisionLogEntry type, String reason)
		{
			_Session = session;
			_EntryID = session.Log.AddEntry(type, reason);
		}

		/// <summary>
		/// The SID of the auditor whose session writes the entry.
		/// </summary>
		public SecurityIdentifier SID
		{
			get { return _Session.SID; }
		}

		public void Add(ItemPrimaryKey2 storeID)
		{
			_Session.Log.AddStoreEntry(_EntryID, storeID);
		}

		public void Add(MessageEntryID message)
		{
			_Session.Log.AddItemEntry(_EntryID, message);
		}
	}
}
