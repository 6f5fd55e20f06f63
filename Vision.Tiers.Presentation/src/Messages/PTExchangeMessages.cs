using System;
using System.Collections;
using System.Data;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation.Folders;
using Vision.Common;
using Vision.Common.Storage;

namespace Vision.Tiers.Presentation.Messages
{

	#region PTMAPIMessages

	/// <summary>
	/// Defines common MAPI message-related functionality and is
	/// an abstract base class for classes representing message collections
	/// in Microsoft Exchange and Vision.
	/// </summary>

	public abstract class PTMAPIMessages : PTMessages
	{
		internal PTMAPIMessages(PTMAPIFolder parent, StoreSource storeSource) : base(parent, storeSource)
		{
		}
	}

	#endregion

	#region PTExchangeMessages
	
	/// <summary>
	/// Represents a collection of records for Exchange messages.
	/// </summary>
	
	public class PTExchangeMessages : PTMAPIMessages
	{
		#region Constructors

		internal PTExchangeMessages(PTExchangeFolder parent, StoreSource storeSource) : base(parent, storeSource)
		{
		}

		#endregion
		#region Methods (Public)

		/// <summary>
		/// Retrieves an array of identifiers for the mail messages currently being presented.
		/// </summary>

		public override EntryID[] CurrentPage()
		{
			ArrayList entryIDList = new ArrayList();

			// Page numbers start at 1, so page 3 with a page size of 50 skips the first 100
			// messages.
			ulong start = Convert.ToUInt64((PageNumber - 1) * PageSize);

			BTFolder folder         = new BTFolder(true);
			DataTable entryIDTable  = folder.GetExchangeMessageIdentifiers(this.Parent.Key, this.Parent.StoreKey, start, this.PageSize);

			foreach (DataRow entryIDRow in entryIDTable.Rows)
			{
				// StoreID is unboxed straight to int, so that column must hold an Int32;
				// Identifier goes through Convert and accepts any numeric type.
				MessageEntryID itemEntryID = new MessageEntryID(new ItemPrimaryKey2(Convert.ToInt64(entryIDRow["Identifier"])), new ItemPrimaryKey2((int) entryIDRow["StoreID"]));
				entryIDList.Add(itemEntryID);
			}

			// The typed ToArray yields a real MessageEntryID array, which is returned as
			// EntryID[]; an empty table gives an empty array.
			return (MessageEntryID[])entryIDList.ToArray(typeof(MessageEntryID));
		}

		#endregion

		#region Methods (Internal)

		internal override ulong GetMessageCount()
		{
			ulong result = 0;

			BTFolder folder = new BTFolder(true);
			folder.GetExchangeMessageCount(this.Parent.Key, this.Parent.StoreKey, out result);

			return result;
		}

		#endregion
	}
	#endregion
}
