/*
 * Enumerates a message's attachments through the paging base class. The first MoveNext calls
 * FillBuffer, which loads the attachment table. Current then wraps the current row in a
 * PTAttachment with a new value cache. The static GetRelatedMessages collects the attachment data
 * IDs of the given rows and asks the business tier for the messages related to them in one store.
 * It returns those messages as an enumerator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Vision.Common;

using Vision.Tiers.Business;
using Vision.Tiers.Presentation.Messages;
using Vision.Common.Enums;
using Vision.Common.Identifiers;
using Vision.Common.Storage;

namespace Vision.Tiers.Presentation.Attachments
{
	/// <summary>
	/// Base class that lists attachments
	/// <par>
	/// See Attachemtbase(enumerator) 
	/// </par>
	/// </summary>
	public class PTAttachments:PTPagingRowEnumerator
	{
		private PTMessage _Parent;
		internal PTMessage Parent
		{
			get{return _Parent;}
		}

		internal PTAttachments(PTMessage parent)
		{
			this._Parent = parent;
		}

		public static PTMessageEnumerator GetRelatedMessages(PTRow[] attachments, ItemPrimaryKey2 storeID, StoreSource source)
		{
			List<ItemPrimaryKey2> idlist;
			PTAttachment attach;
			DataTable result;
			List<MessageEntryID> messageIDList;
			MessageEntryID messageID;
			PTMessageEnumerator msgs;

			using(BTAttachment service = new BTAttachment(true))
			{

				idlist = new List<ItemPrimaryKey2>();
				foreach(PTRow row in attachments)
				{
					// Every element must really be a PTAttachment, because the cast throws for any
					// other PTRow.
					attach = (PTAttachment)row;
					idlist.Add(attach.AttachmentDataID);
				}

				result = service.GetRelatedMessages(idlist.ToArray(),storeID);

				messageIDList = new List<MessageEntryID>();
				foreach(DataRow row in result.Rows)
				{
					// The identifier is converted with ToInt32 and then widened to long, so it
					// must fit in an int.
					messageID = new MessageEntryID((long)System.Convert.ToInt32(row["identifier"]),System.Convert.ToInt32(row["storeid"]));
					messageIDList.Add(messageID);
				}

				msgs = new PTMessageEnumerator(messageIDList.ToArray(),new PTValueCache(),source);
			}
			return msgs;
		}
		internal override void FillBuffer()
		{
			DataTable attachTable = null;
			
			// Messages without attachments skip the service call, and the empty table makes the
			// first MoveNext return false.
			if(_Parent.HasAttachments)
			{
				using(BTMessage service = new BTMessage(true))
				{
					attachTable = service.GetAttachments(new MessageEntryID(_Parent.Identifier,_Parent.StoreIdentifier),Parent.StoreOrigin);
				}
			}
			else
			{
				attachTable = new DataTable();
			}

			Cache = new PTTableEnumurator(attachTable);
		}
		public override object Current
		{
			get
			{
				if(CurrentRow != null)
				{
					// Initialize returns null for rows from stores that are not Exchange, so
					// Current can be null even on a valid row.
					return PTAttachment.Initialize(CurrentRow,new PTValueCache());
				}
				return null;
			}
		}		
	}
}
