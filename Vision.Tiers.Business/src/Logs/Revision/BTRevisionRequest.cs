/*
 * Wraps one request row with typed accessors, and adds or deletes requests through DTRevision. Add
 * commits in its own transaction and then reads the new request back from its chain. The delete
 * methods run in a transaction that the caller passes in.
 */
namespace Vision.Tiers.Business.Logs.Revision
{
	using System;
	using System.Data;
	using Vision.Common;
	using Vision.Common.Storage;
	using Vision.Tiers.Business.Stores;
	using Vision.Tiers.Data;

	/// <summary>
	/// A request to delete a store, message or attachment, waiting in a chain of requests for
	/// approval or rejection.
	/// </summary>
	public class BTRevisionRequest
	{
		private DataRow _Row;

		internal BTRevisionRequest(DataRow row)
		{
			_Row = row;
		}

		public static BTRevisionRequest Add(Guid chain, ItemPrimaryKey2 storeID, ItemPrimaryKey2 messageID, ItemPrimaryKey2 attachmentID,
			string description)
		{
			// The identifier is made here so that the new row can be found again after the chain
			// is reloaded.
			Guid identifier = Guid.NewGuid();
			BTBase setting = new BTBase();
			using (DTTransaction tran = new DTTransaction(setting.ConnectionString))
			{
				new DTRevision(tran, setting.ConnectionString).AddRequest(identifier, chain, storeID, messageID, attachmentID,
					IdentifyType(storeID, messageID, attachmentID), description);
				tran.Commit();
			}
			// Reloads the whole chain and returns the request whose identifier matches; if none
			// matches, the method returns null.
			foreach (BTRevisionRequest request in new BTRevisionRequestCollection(chain))
			{
				if (request.Identifier == identifier)
					return request;
			}
			return null;
		}

		public static void Delete(Guid identifier, BTTransactable batch)
		{
			// Runs in the batch's transaction, so the deletion takes effect when the batch
			// commits. A batch built with autoCommit has a null transaction, and the call then
			// runs on a connection of its own.
			new DTRevision(batch.DataLayerTransaction, batch.ConnectionString).DeleteRequest(identifier);
		}

		public static void DeleteAllFromStore(ItemPrimaryKey2 storeID, BTTransactable batch)
		{
			new DTRevision(batch.DataLayerTransaction, batch.ConnectionString).DeleteStoreRequests(storeID);
		}

		/// <summary>
		/// An attachment key makes an attachment request, else a message key a message request, else a store request.
		/// </summary>
		public static RevisionStoreRequest IdentifyType(ItemPrimaryKey2 storeID, ItemPrimaryKey2 messageID, ItemPrimaryKey2 attachmentID)
		{
			// The narrowest key is checked first. Store, message and attachment keys give
			// DeleteAttachment; store and message keys with a null attachment give DeleteMessage.
			if (attachmentID != null)
				return RevisionStoreRequest.DeleteAttachment;
			if (messageID != null)
				return RevisionStoreRequest.DeleteMessage;
			return RevisionStoreRequest.DeleteStore;
		}

		public DataRow Row
		{
			get { return _Row; }
		}

		public Guid Identifier
		{
			get { return (Guid)_Row["Identifier"]; }
		}

		public Guid Chain
		{
			get { return (Guid)_Row["Chain"]; }
		}

		public DateTime Date
		{
			get { return (DateTime)_Row["Date"]; }
		}

		public string Description
		{
			get { return _Row["Description"] as string ?? ""; }
		}

		public RevisionStoreRequest Type
		{
			// The column value is converted to Int16 before the cast, whatever numeric type the
			// row holds.
			get { return (RevisionStoreRequest)Convert.ToInt16(_Row["Type"]); }
		}

		public ItemPrimaryKey2 StoreID
		{
			get { return new ItemPrimaryKey2(Convert.ToInt32(_Row["StoreID"])); }
		}

		public ItemPrimaryKey2 MessageID
		{
			// Nullable key columns give null for DBNull; the message key is read as Int64, while
			// the attachment and login keys are read as Int32.
			get { return _Row["MessageID"] is DBNull ? null : new ItemPrimaryKey2(Convert.ToInt64(_Row["MessageID"])); }
		}

		public ItemPrimaryKey2 AttachmentID
		{
			get { return _Row["AttachmentID"] is DBNull ? null : new ItemPrimaryKey2(Convert.ToInt32(_Row["AttachmentID"])); }
		}

		public ItemPrimaryKey2 LoginID
		{
			get { return _Row["LoginID"] is DBNull ? null : new ItemPrimaryKey2(Convert.ToInt32(_Row["LoginID"])); }
		}
	}
}
