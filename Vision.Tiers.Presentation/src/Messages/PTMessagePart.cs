/*
 * Wraps a stored message-part row and exposes its type, compression, identifier and data. Data is
 * loaded lazily: the first read of an empty Data column fetches the bytes from BTMessage and
 * writes them into the row, so later reads come from the row. GetParts loads the parts of one
 * message in two steps: it finds each requested part's key in the message's component row, then
 * fetches all of those parts in one call.
 */
using System;
using System.Runtime;
using System.Collections.Generic;

using Vision.Common.Storage;
using Vision.Common.ItemTraits;
using Vision.Common.Interfaces;
using Vision.Tiers.Presentation.Attachments;
using Vision.Common;
using Vision.Tiers.Business;

namespace Vision.Tiers.Presentation.Messages
{
	public class PTMessagePart : PTRow
	{
		public byte[] Data
		{
			get
			{
				//if property is not fetch, fetch it
				if (this.Row["Data"] != System.DBNull.Value)
				{
					return (byte[])this.Row["Data"];
				}
				using (BTMessage btMessage = new BTMessage(true))
				{
					this.Row["Data"] = btMessage.GetMessagePartData(this.Identifier);
				}
				return (byte[])this.Row["Data"];
			}
		}
		public MessagePart Type
		{
			get
			{
				if (this.Row["Type"] != System.DBNull.Value)
				{
					return (MessagePart)Convert.ToByte(this.Row["Type"]);
				}
				// A DBNull type reads as MessagePart value 0. Compression below does the same.
				return (MessagePart)0;
			}
		}
		public Compression Compression
		{
			get
			{
				if (this.Row["Compression"] != System.DBNull.Value)
				{
					return (Compression)Convert.ToByte(this.Row["Compression"]);
				}
				return (Compression)0;
			}
		}
		public ItemPrimaryKey2 Identifier
		{
			get
			{
				return new ItemPrimaryKey2(Convert.ToInt64(this.Row["Identifier"]));
			}
		}
		internal PTMessagePart(System.Data.DataRow row)
			: base(row)
		{
		}
		public static List<PTMessagePart> GetParts(MessageEntryID entryID, MessagePart[] parts)
		{
			List<PTMessagePart> messageParts = new List<PTMessagePart>();
			using (BTMessage bt = new BTMessage(true))
			{
				List<ItemPrimaryKey2> partPrimks = new List<ItemPrimaryKey2>();
				System.Data.DataTable partPrimTable = bt.GetMAPIMessageComponents(entryID);
				foreach (MessagePart type in parts)
				{
					string columnName = PTMAPIMessageComponentCollection.TranlateTypeToColumnName(type);
					// Only the first component row is consulted. Requested types whose column is
					// empty, or any request when there is no component row at all, are skipped, so
					// the result can hold fewer parts than were asked for.
					if (partPrimTable.Rows.Count > 0 && partPrimTable.Rows[0][columnName] != System.DBNull.Value)
					{
						partPrimks.Add(new ItemPrimaryKey2(Convert.ToInt64(partPrimTable.Rows[0][columnName])));
					}
				}
				System.Data.DataTable partsTable = bt.GetMessageParts(partPrimks.ToArray());
				if (!partsTable.Columns.Contains("Data"))
				{
					partsTable.Columns.Add("Data", typeof(System.Byte[]));
				}
				foreach (System.Data.DataRow row in partsTable.Rows)
				{
					messageParts.Add(new PTMessagePart(row));
				}
				return messageParts;
			}
		}
	}
}
