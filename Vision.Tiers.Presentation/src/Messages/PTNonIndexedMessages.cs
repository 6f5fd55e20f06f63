/*
 * Pages through the messages of one store that have no index, 500 rows at a time, ordered by
 * Identifier. Each FillBuffer call reads the chunk that starts at _LastID and replaces the value
 * cache. For Exchange stores it also builds the Exchange-data and MAPI-component collections for
 * that chunk's entry IDs. Reading Current builds the message and moves _LastID one past the
 * current row, so the next FillBuffer continues from there.
 */
using System;
using System.Collections;

using Vision.Common.Storage;
using Vision.Common;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation.Stores;

namespace Vision.Tiers.Presentation.Messages
{
	public class PTNonIndexedMessages : PTPagingRowEnumerator
	{
		private MessageEntryID _LastID;
		private ItemPrimaryKey2 _StoreID;
		private StoreSource _StoreSource;
		private PTExchangeMessageDataCollection _ExchangeMessageData;
		private PTMAPIComponentsCollection _MAPIData;
		/// <summary>
		/// Shared by every message in the current chunk, and replaced when the next chunk is
		/// loaded.
		/// </summary>
		private PTValueCache _ValuesCache = new PTValueCache();
		internal PTNonIndexedMessages(ItemPrimaryKey2 storeID)
			: base(true)
		{
			this._LastID = new MessageEntryID(new ItemPrimaryKey2(System.Int64.MinValue), storeID); //start with 1st record;
			this._StoreID = storeID;
			this._StoreSource = PTStore.GetStoreSource(storeID);
		}
		internal override void FillBuffer()
		{
			// A new cache per chunk keeps values from an earlier chunk out of the messages of this
			// one.
			this._ValuesCache = new PTValueCache();
			using (BTMessage message = new BTMessage(true))
			{
				System.Data.DataTable tbl = message.GetNonIndexedRowChunk(this._LastID, 500, this._StoreSource);
				ArrayList entryIDs = new ArrayList();
				foreach (System.Data.DataRow row in tbl.Rows)
				{
					entryIDs.Add(new MessageEntryID(Convert.ToInt64(row["Identifier"]), Convert.ToInt32(row["StoreID"])));
				}
				//recreate collections
				this._ExchangeMessageData = null;
				// Both collections stay null for any store source other than MailExchange.
				this._MAPIData = null;
				if (this._StoreSource == StoreSource.MailExchange)
				{
					this._ExchangeMessageData = new PTExchangeMessageDataCollection((MessageEntryID[])entryIDs.ToArray(typeof(MessageEntryID)));
					this._MAPIData = new PTMAPIComponentsCollection((MessageEntryID[])entryIDs.ToArray(typeof(MessageEntryID)));
				}
				base.Cache = new PTTableEnumurator(tbl);
			}
		}
		public override object Current
		{
			get
			{
				PTMessage ret = null;
				if (base.CurrentRow != null)
				{
					StoreSource storeSource = this._StoreSource;
					if (storeSource == StoreSource.MailExchange)
					{
						ret = new PTExchangeMessage(base.CurrentRow, this._ExchangeMessageData, this._MAPIData, this._ValuesCache);
					}
					// The next chunk starts one past the current row's identifier; other store
					// sources give no message.
					this._LastID = new MessageEntryID(new ItemPrimaryKey2(Convert.ToInt64(base.CurrentRow["Identifier"]) + 1), this._StoreID);
				}
				return ret;
			}
		}
	}
}
