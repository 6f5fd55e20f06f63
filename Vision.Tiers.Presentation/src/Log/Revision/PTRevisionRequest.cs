/*
 * Represents a revision request on a store, a message or a store's main login, and carries it out.
 * Requests are either copied from a business-tier BTRevisionRequest through Init, or built from a
 * store ID and an optional message ID, with the type inferred by BTRevisionRequest.IdentifyType.
 * Delete either rejects a request or applies it. A store request pages through the store's message
 * IDs, and a message request handles one message or every request sharing its chain. Each message
 * goes through Process, and Deleted is raised so a listener can stop the loop through a shared
 * CancelEventArgs.
 */
using System;
using System.Data;
using System.Security.Principal;
using System.ComponentModel;

using Vision.Common;
using Vision.Common.Storage;
using Vision.Common.Identifiers;
using Vision.Common.Collections;

using Vision.Tiers.Business;

using Vision.Tiers.Business.Stores;
using Vision.Tiers.Business.Logs.Revision;

using Vision.Tiers.Presentation.Stores;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Business.Localization;

namespace Vision.Tiers.Presentation.Log.Revision
{
	public class PTRevisionRequest : PTRevisionRequestTreeController
	{
		private RevisionStoreRequest _Type = unchecked((RevisionStoreRequest)(-1));
		private ItemPrimaryKey2 _StoreId = null;
		private ItemPrimaryKey2 _MessageId = null;
		private ItemPrimaryKey2 _AttachmentID = null;
		private DataRow _LoginRow = null;
		private string _Description = "";
		private DateTime _Date = DateTime.MinValue;
		/// <summary>
		/// Stays Guid.Empty for requests built by the public constructors; Equals then falls back
		/// to comparing EntryID.
		/// </summary>
		private Guid _Identifier = Guid.Empty;
		/// <summary>
		/// Holds the parent request's Identifier, or the chain copied in Init; Delete with
		/// allInChain enumerates requests by this value.
		/// </summary>
		private Guid _Chain = Guid.Empty;

		public event DeletedEventHandler Deleted;

		/// <summary>
		/// The same CancelEventArgs is passed to every call of one Delete, so setting Cancel stops
		/// the remaining loop iterations.
		/// </summary>
		public delegate void DeletedEventHandler(
			PTRevisionRequest sender, int items, CancelEventArgs e);

		/// <summary>
		/// Only store-add and message-add requests map to an entry ID; any other type yields null.
		/// </summary>
		public EntryID EntryID
		{
			get
			{
				switch (Type)
				{
					case RevisionStoreRequest.StoreAdd:
						return new StoreEntryID(StoreID);
					case RevisionStoreRequest.MessageAdd:
						return new MessageEntryID(MessageID, StoreID);
					default:
						return null;
				}
			}
		}

		public string Header
		{
			get
			{
				switch (Type)
				{
					case RevisionStoreRequest.StoreAdd:
						return Localized.GetText(Localized.TextString.LOG_Store);
					case RevisionStoreRequest.MessageAdd:
						return Localized.GetText(Localized.TextString.LOG_Message);
					case RevisionStoreRequest.MainLogin:
						// A null AffectedObject or a row that is not a PTLogin throws here, and
						// the localized main-login text is shown instead.
						try
						{
							PTLogin login = (PTLogin)AffectedObject;
							return login.DisplayName;
						}
						catch
						{
							return Localized.GetText(Localized.TextString.LOG_MainLogin);
						}

				}
				return "";
			}
		}

		/// <summary>
		/// Base requests carry no message details, so these return empty defaults for subclasses to
		/// override.
		/// </summary>
		public virtual string Subject
		{
			get { return ""; }
		}

		public virtual DateTime Sent
		{
			get { return DateTime.MinValue; }
		}
		
		public virtual string To
		{
			get { return ""; }
		}
		
		public virtual string From
		{
			get { return ""; }
		}

		public ItemPrimaryKey2 AttachmentID
		{
			get { return _AttachmentID; }
		}

		public ItemPrimaryKey2 MessageID
		{
			get { return _MessageId; }
			set { _MessageId = value; }
		}
		public ItemPrimaryKey2 StoreID
		{
			get { return _StoreId; }
			set { _StoreId = value; }
		}
		public RevisionStoreRequest Type
		{
			get { return _Type; }
		}
		public Guid Identifier
		{
			get { return _Identifier; }
		}
		public Guid Chain
		{
			get { return _Chain; }
		}
		public string Description
		{
			get { return (string.IsNullOrEmpty(_Description)) ? "" : _Description; }
			set { _Description = value; }
		}
		/// <summary>
		/// Loaded from storage on each access, not cached; store-add requests have no affected
		/// object, and any failure while loading yields null.
		/// </summary>
		public PTRow AffectedObject
		{
			get
			{
				PTRow RetVal = null;
				try
				{
					switch (_Type)
					{
						case RevisionStoreRequest.StoreAdd:
							break;
						case RevisionStoreRequest.MessageAdd:
							if (MessageID != null && StoreID != null)
							{
								Guid storeIdentifier = PTStore.TranslateIdentifierToGuidKey(StoreID);
								// The message key is converted to Int64 and paired with the
								// store's Guid key to find the message.
								RetVal = PTMessage.Initialize(MessageShortTermIdentifier.Construct(Convert.ToInt64(this.MessageID.Identifier), storeIdentifier));
							}
							break;
						case RevisionStoreRequest.MainLogin:
							if (StoreID != null)
							{
								Guid storeIdentifier = PTStore.TranslateIdentifierToGuidKey(StoreID);
								using (BTStore store = new BTStore(true))
								{
									DataRow row = store.GetMainLogin(storeIdentifier);
									RetVal = new PTLogin(row);
								}
							}
							break;
					}
				}
				catch { }
				return RetVal;
			}
		}

		public string RequestedBy
		{
			get
			{
				if (_LoginRow == null)
					return "";

				// The login row exists only after Init, so requests built from IDs report an empty
				// requester.
				return (string)_LoginRow["DisplayName"];
			}
		}

		public SecurityIdentifier RequestedBySID
		{
			get
			{
				if (_LoginRow == null)
					return null;
				
				// The SID is read from the binary Data column, starting at offset 0.
				return new SecurityIdentifier((byte[])_LoginRow["Data"], 0);
			}
		}

		/// <summary>
		/// Unlike the public constructors, this gives the request a fresh Identifier and takes its
		/// type explicitly.
		/// </summary>
		internal PTRevisionRequest(
			RevisionStoreRequest type, 
			ItemPrimaryKey2 storeID)
		{
			_Identifier = Guid.NewGuid();
			StoreID = storeID;
			_Type = type;
		}

		public PTRevisionRequest(ItemPrimaryKey2 storeID)
			: this(storeID, (ItemPrimaryKey2)null) { }

		public PTRevisionRequest(
			ItemPrimaryKey2 storeID, 
			ItemPrimaryKey2 messageID)
			: this((PTRevisionRequest)null, storeID, messageID) { }

		private PTRevisionRequest(PTRevisionRequest parent, 
			ItemPrimaryKey2 storeID, 
			ItemPrimaryKey2 messageID)
		{
			if (parent != null)
				_Chain = parent.Identifier;

			StoreID = storeID;
			MessageID = messageID;

			// The attachment ID is always null here, so the type comes from the store and message
			// IDs alone.
			_Type = BTRevisionRequest.IdentifyType(StoreID, MessageID, _AttachmentID);
		}

		internal PTRevisionRequest(BTRevisionRequest req)
		{
			this.Init(req);
		}

		internal void Init(BTRevisionRequest req)
		{
			_AttachmentID = req.AttachmentID;
			_Chain = req.Chain;
			_Date = req.Date;
			_Description = req.Description;
			_Identifier = req.Identifier;
			MessageID = req.MessageID;
			StoreID = req.StoreID;
			BTLogin logins = new BTLogin();
			// Each Init makes a lookup of the requesting login by LoginID.
			_LoginRow = logins.Get(req.LoginID);
			_Type = req.Type;
		}

		public void Delete(bool rejection, bool allInChain, PTRevisionLog log, string description)
		{
			CancelEventArgs ce = new CancelEventArgs(false);

			switch (this.Type)
			{
				case RevisionStoreRequest.StoreAdd:
					{
						// The store itself is logged before any of its messages are processed.
						log.Add(StoreID);
						int count = 0;
						using (BTStore store = new BTStore(true))
						{
							// The store's TotalMessages counter becomes the item count for every
							// Deleted event; it stays 0 when there is no counter row or the value
							// is DBNull.
							DataTable dt = store.GetCounters(StoreID);
							if (dt.Rows.Count > 0 && dt.Rows[0]["TotalMessages"] != DBNull.Value)
							{
								count = Convert.ToInt32(dt.Rows[0]["TotalMessages"]);
							}
						}
						if (rejection)
						{
							// Rejecting only removes the request record; the store's messages are
							// left unadjusted.
							using (BTTransactable batch = new BTTransactable())
							{
								BTRevisionRequest.Delete(this.Identifier, batch);
								batch.Commit();
							}
						}
						else
						{
							int iterations = 0;
							ItemPrimaryKey2 index = null;
							DataTable ids = new DataTable();
							// IDs are fetched 5000 at a time; each next page starts from the last
							// Identifier of the previous page.
							int MAX_ITERATIONS = 5000;
							using (BTMessage message = new BTMessage(true))
							{
								ids = message.GetMessageIDs(index, this.StoreID, MAX_ITERATIONS);
							}
							do
							{
								iterations += ids.Rows.Count;
								foreach (DataRow r in ids.Rows)
								{
									MessageEntryID entryID = new MessageEntryID(Convert.ToInt64(r["Identifier"]), Convert.ToInt32(r["StoreID"]));
									this.Process(rejection, entryID, log, description);

									//trigger event
									if (Deleted != null)
									{
										// Per-message events pass a null sender; only the final
										// event passes this request.
										Deleted(null, count, ce);
									}

									//if we should cancel now, break out of the loop
									if (ce.Cancel)
									{
										break;
									}
								}
								// A cancel or an empty page clears the table, which ends the
								// do-while loop.
								if (!ce.Cancel && ids.Rows.Count > 0)
								{
									DataRow row = ids.Rows[ids.Rows.Count-1];
									index = new ItemPrimaryKey2(Convert.ToInt64(row["Identifier"]));
									ids.Clear();
									using (BTMessage message = new BTMessage(true))
									{
										ids = message.GetMessageIDs(index, this.StoreID, MAX_ITERATIONS);
									}
								}
								else
								{
									ids.Clear();
								}
							} while (!ce.Cancel && ids.Rows.Count > 0);
						}

						//trigger event one last time
						if (Deleted != null)
						{
							// The final event fires even after a cancel, with the same event args.
							Deleted(this, count, ce);
						}

						//delete the request
						using (BTTransactable batch = new BTTransactable())
						{
							// Both this request and every request on the store are removed in one
							// committed batch, whether or not the loop was cancelled.
							BTRevisionRequest.Delete(this.Identifier, batch);
							BTRevisionRequest.DeleteAllFromStore(this.StoreID, batch);
							batch.Commit();
						}

					}
					break;

				case RevisionStoreRequest.MessageAdd:
					if (allInChain)
					{
						// Each chained request is processed, its own record is deleted and
						// committed, and only then is the event raised.
						foreach (BTRevisionRequest req in new BTRevisionRequestCollection(this.Chain))
						{
							MessageEntryID entryID = new MessageEntryID(req.MessageID, req.StoreID);
							this.Process(rejection, entryID, log, description);
							using (BTTransactable batch = new BTTransactable())
							{
								BTRevisionRequest.Delete(req.Identifier, batch);
								batch.Commit();
							}

							//trigger event
							if (Deleted != null)
							{
								PTRevisionRequest request = new PTRevisionRequest(req);
								request.Parent = this.Parent;
								// The event carries a new wrapper with this request's Parent, and
								// the row count of the chained request's table as the item count.
								Deleted(request, req.Row.Table.Rows.Count, ce);
							}

							//if we should cancel now, break out of the loop
							if (ce.Cancel)
							{
								break;
							}
						}
					}
					else
					{
						// Without allInChain, only this request's own message is processed, and
						// one event is raised with a count of 1.
						MessageEntryID entryID = new MessageEntryID(MessageID, StoreID);
						this.Process(rejection, entryID, log, description);
						if (Deleted != null)
						{
							Deleted(this, 1, ce);
						}
					}
					break;
			}
		}

		/// <summary>
		/// The compliance adjustment and the deletion of this request's record share the message
		/// object's transaction, so one Commit covers both.
		/// </summary>
		private void Process(bool rejection, MessageEntryID entryID, PTRevisionLog log, string description)
		{
			bool processed = false;
				
			//adjust permanent columns
			using (BTMessage message = new BTMessage())
			{
				if (!rejection)
				{
					processed = message.ComplianceAdjust(entryID, log.SID, description);
				}

				//delete the request
				BTRevisionRequest.Delete(this.Identifier, message);
				message.Commit();
			}

			if (processed)
			{
				// Only a successful adjustment is logged, so rejections never add message entries
				// here.
				log.Add(entryID);
			}
		}

		public void SetChain(Guid chain)
		{
			this._Chain = chain;
		}

		/// <summary>
		/// Overridden to compare submission guids.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// Two requests are equal by Identifier when this one has one; otherwise by EntryID;
			// otherwise by base equality, which also handles null or a different type.
			if (obj is PTRevisionRequest)
			{
				PTRevisionRequest req = obj as PTRevisionRequest;
				if (!this.Identifier.Equals(Guid.Empty))
				{
					return this.Identifier.Equals(req.Identifier);
				}
				else if (this.EntryID != null)
				{
					return this.EntryID.Equals(req.EntryID);
				}
			}
			return base.Equals(obj);
		}

		public override string ToString()
		{
			// Shows the request type followed by Index in hexadecimal.
			return this.Type.ToString() + " - " + this.Index.ToString("X");
		}
	}
}
