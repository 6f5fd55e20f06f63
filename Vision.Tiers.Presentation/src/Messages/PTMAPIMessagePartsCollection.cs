/*
 * Caches message-part rows in a local DataTable keyed by Identifier, and fetches from the business
 * tier only the parts the table does not yet hold. MessageParts checks every key passed to the
 * constructor, loads all the missing ones in one GetMessageParts call, and then wraps every cached
 * row. The indexer loads a single missing part with GetMessagePart. CopyRow never copies the Data
 * column, so cached rows keep DBNull there, and PTMessagePart.Data fetches the bytes the first
 * time it is read. Both accessors lock on the instance, so a check and the fill that follows it
 * cannot interleave across threads.
 */
using System;
using System.Collections.Generic;

using Vision.Tiers.Business;
using Vision.Common;

namespace Vision.Tiers.Presentation.Messages
{
	internal class PTMAPIMessagePartsCollection
	{
		private MyTable _Table;
		public PTMessagePart[] MessageParts
		{
			get
			{
				lock (this)
				{
					//check all parts are present
					List<ItemPrimaryKey2> absentParts = new List<ItemPrimaryKey2>();
					// Gathers the keys that have no row yet, so that one server call can fetch all
					// of them.
					foreach (ItemPrimaryKey2 pk in this._MessageParts)
					{
						if (this._Table.Rows.Find(pk.Identifier) == null)
						{
							absentParts.Add(pk);
						}
					}
					//fetch absent parts and add them to the cache
					if (absentParts.Count > 0)
					{
						using (BTMessage message = new BTMessage(true))
						{
							System.Data.DataTable tbl = message.GetMessageParts(absentParts.ToArray());
							foreach (System.Data.DataRow row in tbl.Rows)
							{
								// Skips any returned row whose Identifier is already cached.
								// Without this check, Rows.Add would throw on a duplicate primary
								// key.
								if (this._Table.Rows.Find(row["Identifier"]) == null)
								{
									System.Data.DataRow clonedRow = this._Table.NewRow();
									this.CopyRow(row, clonedRow);
									this._Table.Rows.Add(clonedRow);
								}
							}
						}
					}
					//build return list
					List<PTMessagePart> ret = new List<PTMessagePart>();
					// Returns every cached row in table order, including rows added earlier
					// through the indexer, not just the constructor's keys.
					foreach (System.Data.DataRow row in this._Table.Rows)
					{
						PTMessagePart part = new PTMessagePart(row);
						ret.Add(part);
					}
					return ret.ToArray();
				}
			}
		}
		private ItemPrimaryKey2[] _MessageParts;
		internal PTMAPIMessagePartsCollection(ItemPrimaryKey2[] messageParts)
		{
			this._MessageParts = messageParts;
			this._Table = new MyTable();
			this._Table.TableNewRow += new System.Data.DataTableNewRowEventHandler(this.DataTable_TableNewRow);
			System.Data.DataColumn identifierColumn = new System.Data.DataColumn("Identifier", typeof(System.Int64));
			this._Table.Columns.Add(identifierColumn);
			this._Table.Columns.Add(new System.Data.DataColumn("Checksum", typeof(System.Guid)));
			this._Table.Columns.Add(new System.Data.DataColumn("Type", typeof(System.Byte)));
			this._Table.Columns.Add(new System.Data.DataColumn("Compression", typeof(System.Byte)));
			this._Table.Columns.Add(new System.Data.DataColumn("Data", typeof(System.Byte[])));
			this._Table.Columns.Add(new System.Data.DataColumn("DataLocation", typeof(System.Byte[])));
			// Setting the Identifier column as primary key is what lets Rows.Find look rows up by
			// identifier.
			this._Table.PrimaryKey = new System.Data.DataColumn[] { identifierColumn };
		}
		private void DataTable_TableNewRow(object sender, System.Data.DataTableNewRowEventArgs e)
		{
		}
		internal PTMessagePart this[ItemPrimaryKey2 identifier]
		{
			get
			{
				PTMessagePart ret = null;
				lock (this)
				{
					System.Data.DataRow row = this._Table.Rows.Find(identifier.Identifier);
					// The lookup, the server fetch and the add all run under the lock.
					if (row == null)
					{
						using (BTMessage message = new BTMessage(true))
						{
							System.Data.DataTable tbl = message.GetMessagePart(identifier);
							// Only the first returned row is used. If the server returns none, the
							// indexer returns null and caches nothing.
							foreach (System.Data.DataRow svrRow in tbl.Rows)
							{
								System.Data.DataRow clonedRow = this._Table.NewRow();
								this.CopyRow(svrRow, clonedRow);
								this._Table.Rows.Add(clonedRow);
								ret = new PTMessagePart(clonedRow);
								break;
							}
						}
					}
					else
					{
						ret = new PTMessagePart(row);
					}
				}
				return ret;
			}
		}
		private void CopyRow(System.Data.DataRow source, System.Data.DataRow dest)
		{
			foreach (System.Data.DataColumn col in dest.Table.Columns)
			{
				// Column names are compared in lower case. The Data column is left unset, so it
				// keeps its DBNull default.
				switch (col.ColumnName.ToLower())
				{
					case "data":
						{
						}
						break;
					default:
						{
							dest[col.ColumnName] = source[col.ColumnName];
						}
						break;
				}
			}
		}
		private class MyTable : System.Data.DataTable
		{
			internal MyTable()
			{
			}
		}
	}
}
