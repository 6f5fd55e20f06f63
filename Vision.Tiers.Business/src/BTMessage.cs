/*
 * Stores archived messages and reads them back: message rows, their streamed data, GZIP-compressed
 * XML parts and Exchange keys, and the links from a message to its parts. Each instance method
 * works through a DTMessage or DTStore created on demand on the instance's data-layer transaction,
 * so store counters and import-error entries written through DTStore use the same transaction as
 * the message writes. Security descriptors, streamed data and XML parts are each stored with a
 * Guid checksum. Read methods that take arrays fill one table key by key, and most single-key
 * overloads wrap their key in a one-element array.
 */
namespace Vision.Tiers.Business
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.IO;
	using System.IO.Compression;
	using System.Security.Principal;
	using System.Text;
	using System.Xml;
	using Vision.Common;
	using Vision.Common.Enums;
	using Vision.Common.Identifiers;
	using Vision.Common.Storage;
	using Vision.Tiers.Data;

	/// <summary>
	/// Archived messages: their rows, MAPI parts (compressed XML), streamed data (bodies, RTF,
	/// transport headers, kept once per checksum), Exchange keys and import errors.
	/// </summary>
	public class BTMessage : BTTransactable
	{
		/// <summary>
		/// Source code of message entries in the shared exception log, next to
		/// BTStore.StoreException and BTFolder.FolderException.
		/// </summary>
		internal const int MessageException = 2;

		/// <summary>
		/// The MessagePart of each node handed to AddExchangeXMLMessageParts, in order.
		/// </summary>
		private static readonly MessagePart[] XMLMessageParts =
		{
			MessagePart.MAPIMessage, MessagePart.MAPINameID, MessagePart.MAPIReceivers, MessagePart.MAPISenders,
			MessagePart.MAPIAttachments, MessagePart.MAPIRecipients, MessagePart.MAPINamedProperties, MessagePart.MAPIBinaries
		};

		public BTMessage()
		{
		}

		public BTMessage(bool autoCommit)
			: base(autoCommit)
		{
		}

		/// <summary>
		/// A new DTMessage per access; each one uses whatever transaction the instance holds at
		/// that moment.
		/// </summary>
		private DTMessage Data
		{
			get { return new DTMessage(DataLayerTransaction, ConnectionString); }
		}

		#region Archiving
		public void Add(ItemPrimaryKey2 storeID, ItemPrimaryKey2 folderID, DateTime sent, DateTime received, DateTime created, string subject,
			IMPORTANCE importance, bool journaled, EDITORFORMAT editorFormat, bool embedded, bool rtfInSync, int size, string fromDisplayName,
			string messageClass, out ItemPrimaryKey2 messageID)
		{
			// Enums go to the data layer as their int values; the new message's key comes back
			// through messageID.
			Data.Add(storeID, folderID, sent, received, created, subject, (int)importance, journaled, (int)editorFormat, embedded, rtfInSync,
				size, fromDisplayName, messageClass, out messageID);
		}

		/// <summary>
		/// Stores the rest of the stream under its checksum, once for all messages that share it.
		/// </summary>
		public void AddData(Stream data, PropTag tag, Guid checksum, int compression, out ItemPrimaryKey2 dataID)
		{
			// The whole remaining stream is buffered in memory before one AddData call; the
			// compression value is recorded as given and nothing is compressed here, and the
			// checksum comes from the caller rather than from the bytes.
			MemoryStream buffer = new MemoryStream();
			ToolBox.CopyStream(data, buffer);
			Data.AddData(checksum, (int)tag, compression, buffer.ToArray(), out dataID);
		}

		/// <summary>
		/// Stores the XML sections of a message, each GZIP-compressed, as its MAPI parts.
		/// </summary>
		public List<DTMAPIPart> AddExchangeXMLMessageParts(XmlNode[] nodes)
		{
			List<DTMAPIPart> parts = new List<DTMAPIPart>();
			// The node index chooses the part kind from XMLMessageParts, so nodes must follow that
			// order and hold at most eight entries; a ninth would index past the array.
			for (int i = 0; i < nodes.Length; i++)
			{
				// A null node is skipped but still uses up its index, so the nodes after it keep
				// their part kinds; the result then holds fewer parts than nodes.
				if (nodes[i] == null)
					continue;
				byte[] xml = Encoding.UTF8.GetBytes(nodes[i].OuterXml);
				MemoryStream compressed = new MemoryStream();
				// Disposing the GZipStream writes its final block before ToArray reads the buffer;
				// MemoryStream.ToArray still works after the stream is closed.
				using (GZipStream zip = new GZipStream(compressed, CompressionMode.Compress))
					zip.Write(xml, 0, xml.Length);
				ItemPrimaryKey2 partID;
				// The checksum is taken over the uncompressed UTF-8 XML, so the same section gives
				// the same checksum whatever the compressed bytes look like.
				Data.AddPart((int)XMLMessageParts[i], ToolBox.GetChecksum(xml), (int)Compression.GZIP, compressed.ToArray(), out partID);
				// Each entry pairs the part kind with the new part key.
				parts.Add(new DTMAPIPart(XMLMessageParts[i], partID));
			}
			return parts;
		}

		public void LinkMAPIComponents(MessageEntryID messageID, byte[] searchKey, ItemPrimaryKey2 part1, ItemPrimaryKey2 part2,
			ItemPrimaryKey2 part3, ItemPrimaryKey2 part4, ItemPrimaryKey2 part5, ItemPrimaryKey2 part6, ItemPrimaryKey2 part7,
			ItemPrimaryKey2 part8, ItemPrimaryKey2 body, DataType bodyDataType, ItemPrimaryKey2 transportHeader,
			DataType transportHeaderDataType, ItemPrimaryKey2 rtf)
		{
			// The eight part keys go as one array in argument order, followed by the body,
			// transport header and RTF data keys, with the int values of their data types.
			Data.LinkMAPIComponents(messageID, searchKey, new ItemPrimaryKey2[] { part1, part2, part3, part4, part5, part6, part7, part8 },
				body, (int)bodyDataType, transportHeader, (int)transportHeaderDataType, rtf);
		}

		public void AddExchangeData(MessageEntryID messageID, byte[] sourceKey, byte[] changeKey, DateTime lastModified, byte[] securityDescriptor)
		{
			object checksum = null;
			// A null or empty descriptor leaves checksum null, so the Exchange row is written with
			// no descriptor reference.
			if (securityDescriptor != null && securityDescriptor.Length > 0)
			{
				checksum = ToolBox.GetChecksum(securityDescriptor);
				// Stored under its checksum before AddExchangeData refers to it.
				Data.AddSecurityDescriptor((Guid)checksum, securityDescriptor);
			}
			Data.AddExchangeData(messageID, sourceKey, changeKey, lastModified, checksum);
		}

		public void AddEmbedded(AttachmentEntryID attachmentID, ItemPrimaryKey2 embeddedMessageID, string displayName, int renderingPosition)
		{
			Data.AddEmbedded(attachmentID, embeddedMessageID, displayName, renderingPosition);
		}

		public void IncrementMessageCounters(ItemPrimaryKey2 storeID, int messages, int attachments, bool journaled)
		{
			// Runs on the same transaction object as this instance's message writes.
			new DTStore(DataLayerTransaction, ConnectionString).IncrementCounters(storeID, messages, attachments, journaled);
		}

		public void Remove(MessageEntryID messageID)
		{
			Data.Remove(messageID);
		}

		/// <summary>
		/// Removes the message's content for an approved deletion request; false when already done.
		/// </summary>
		public bool ComplianceAdjust(MessageEntryID messageID, SecurityIdentifier sid, string description)
		{
			// The SID goes to the data layer in its binary form, sized by BinaryLength; a null sid
			// throws here.
			byte[] data = new byte[sid.BinaryLength];
			sid.GetBinaryForm(data, 0);
			return Data.ComplianceAdjust(messageID, data, description);
		}
		#endregion

		#region Exchange synchronization
		/// <summary>
		/// True when the message is archived with this source key and change key.
		/// </summary>
		public bool PingExchangeMessage(ItemPrimaryKey2 storeID, byte[] sourceKey, byte[] changeKey)
		{
			// Any row for the source and change key counts as archived; GetExchangeMessageIDs
			// returns the first matching row.
			return GetExchangeMessageIDs(storeID, sourceKey, changeKey) != null;
		}

		public DataRow GetExchangeMessageIDs(ItemPrimaryKey2 storeID, byte[] sourceKey, byte[] changeKey)
		{
			return GetExchangeMessage(storeID, sourceKey, changeKey);
		}

		public DataRow GetExchangeMessage(ItemPrimaryKey2 storeID, byte[] sourceKey, byte[] changeKey)
		{
			DataTable table = new DataTable();
			// This overload sets the store ID and leaves the record key null; the next one does
			// the reverse.
			Data.GetExchange(table, storeID, null, sourceKey, changeKey);
			return FirstRow(table);
		}

		/// <summary>
		/// The newest archived version of the message in the store with the record key.
		/// </summary>
		public DataRow GetExchangeMessage(byte[] storeRecordKey, byte[] sourceKey, byte[] changeKey)
		{
			DataTable table = new DataTable();
			Data.GetExchange(table, null, storeRecordKey, sourceKey, changeKey);
			return FirstRow(table);
		}

		public void SetFolder(ItemPrimaryKey2 messageID, ItemPrimaryKey2 storeID, ItemPrimaryKey2 folderID)
		{
			Data.SetFolder(messageID, storeID, folderID);
		}

		public void SetExchangeMessageStatus(byte[] sourceKey, RowStatus status, ItemPrimaryKey2 storeID)
		{
			Data.SetStatus(sourceKey, (int)status, storeID);
		}

		public void ExchangeMessageMove(byte[] sourceKey, byte[] destinationSourceKey, ItemPrimaryKey2 storeID)
		{
			Data.ExchangeMove(sourceKey, destinationSourceKey, storeID);
		}

		public void ExchangeMessageAddToExcludedList(ItemPrimaryKey2 storeID, byte[] sourceKey, string messageClass, DateTime created)
		{
			Data.AddToExcludedList(storeID, sourceKey, messageClass, created);
		}

		public void ExchangeMessageLogImportError(ItemPrimaryKey2 storeID, byte[] sourceKey, byte[] folderSourceKey, string folderPath,
			Exception exception, string subject)
		{
			// Logged with source MessageException; the entry keeps the message's source key, its
			// folder's source key, the folder path and the subject.
			new DTStore(DataLayerTransaction, ConnectionString).AddException(storeID, null, MessageException, exception, folderPath, subject,
				sourceKey, folderSourceKey);
		}

		public void ExchangeFolderLogImportError(ItemPrimaryKey2 storeID, byte[] sourceKey, string folderPath, Exception exception)
		{
			// A folder error has no subject or message source key; the folder's key goes in the
			// folder-source-key position.
			new DTStore(DataLayerTransaction, ConnectionString).AddException(storeID, null, BTFolder.FolderException, exception, folderPath,
				null, null, sourceKey);
		}

		public void ExchangeStoreLogImportError(Guid storeKey, ItemPrimaryKey2 storeID, Exception exception)
		{
			// A store error carries the store key and no path, subject or source keys.
			new DTStore(DataLayerTransaction, ConnectionString).AddException(storeID, storeKey, BTStore.StoreException, exception, null, null,
				null, null);
		}

		public void RemoveFromExchangeImportException(ItemPrimaryKey2 storeID, byte[] sourceKey)
		{
			new DTStore(DataLayerTransaction, ConnectionString).RemoveException(storeID, sourceKey);
		}

		public static DataTable GetExceptionLog(ItemPrimaryKey2 storeID, StoreSource source)
		{
			// Static, so it needs no instance; it reads only MessageException entries through
			// BTStore.
			return BTStore.GetExceptionLog(storeID, MessageException);
		}
		#endregion

		#region Message rows
		public DataTable GetMessage(MessageEntryID messageID, StoreSource source)
		{
			return GetMessages(new MessageEntryID[] { messageID }, source);
		}

		public DataTable GetMessage(MessageShortTermIdentifier messageID, StoreSource source)
		{
			return GetMessages(new MessageShortTermIdentifier[] { messageID }, source);
		}

		public DataTable GetMessages(MessageEntryID[] messageIDs, StoreSource source)
		{
			DataTable table = new DataTable();
			// Every identifier's rows are appended to the same table, so several messages come
			// back in one DataTable.
			foreach (MessageEntryID messageID in KeysOrNone(messageIDs, new MessageEntryID(null, null)))
				Data.Get(table, messageID.MesssageID, messageID.StoreID, null);
			return table;
		}

		public DataTable GetMessages(MessageShortTermIdentifier[] messageIDs, StoreSource source)
		{
			DataTable table = new DataTable();
			foreach (MessageShortTermIdentifier messageID in messageIDs)
				Data.Get(table, messageID.MessageID, null, messageID.StoreKey);
			return table;
		}

		/// <summary>
		/// At most max message identifiers of the store, following the given one (from the first for null).
		/// </summary>
		public DataTable GetMessageIDs(ItemPrimaryKey2 after, ItemPrimaryKey2 storeID, int max)
		{
			DataTable table = new DataTable();
			// To page through a store, pass the last ID of one page as after to read the next.
			Data.GetIDs(table, after, storeID, max);
			return table;
		}

		/// <summary>
		/// The other archived versions of the message (same source key).
		/// </summary>
		public MessageEntryID[] GetMessageVersions(MessageEntryID messageID, StoreSource source)
		{
			DataTable table = new DataTable();
			Data.GetVersions(table, messageID);
			MessageEntryID[] versions = new MessageEntryID[table.Rows.Count];
			for (int i = 0; i < versions.Length; i++)
				versions[i] = new MessageEntryID(Convert.ToInt64(table.Rows[i]["Identifier"]), Convert.ToInt32(table.Rows[i]["StoreID"]));
			return versions;
		}

		public DataTable GetEmbeddedMessages(MessageEntryID messageID, StoreSource source)
		{
			DataTable table = new DataTable();
			Data.GetEmbedded(table, messageID);
			return table;
		}

		public DataTable GetEmbeddedParentMessage(MessageEntryID messageID, StoreSource source)
		{
			DataTable table = new DataTable();
			Data.GetEmbeddedParent(table, messageID);
			return table;
		}

		public DataTable GetEmbeddedMessageIdentifier(AttachmentEntryID attachmentID)
		{
			DataTable table = new DataTable();
			// The same attachment goes in as the entry and, separately, as its AttachmentID;
			// GetEmbeddedMessageIdentifiers passes null in that second place instead.
			Data.GetEmbeddedIdentifiers(table, attachmentID, attachmentID.AttachmentID);
			return table;
		}

		public DataTable GetEmbeddedMessageIdentifiers(MessageEntryID messageID)
		{
			DataTable table = new DataTable();
			Data.GetEmbeddedIdentifiers(table, messageID, null);
			return table;
		}

		public DataTable GetNonIndexedRowChunk(int size)
		{
			DataTable table = new DataTable();
			// Without a starting message or store, the chunk is not tied to one store or position.
			Data.GetNonIndexed(table, null, null, size);
			return table;
		}

		/// <summary>
		/// Up to size messages of the store not indexed yet, from the given one on.
		/// </summary>
		public DataTable GetNonIndexedRowChunk(MessageEntryID first, int size, StoreSource source)
		{
			DataTable table = new DataTable();
			// To move on, the next call passes a later message as first; the result holds at most
			// size rows.
			Data.GetNonIndexed(table, first.MesssageID, first.StoreID, size);
			return table;
		}

		public DataTable GetRecipients(MessageEntryID messageID)
		{
			DataTable table = new DataTable();
			Data.GetRecipients(table, messageID);
			return table;
		}

		public DataTable GetAttachments(MessageEntryID messageID, StoreSource source)
		{
			DataTable table = new DataTable();
			Data.GetAttachments(table, messageID);
			return table;
		}
		#endregion

		#region Exchange keys and security descriptors
		public DataTable GetExchangeMessageKeys(MessageEntryID messageID)
		{
			return GetExchangeMessageKeys(new MessageEntryID[] { messageID });
		}

		public DataTable GetExchangeMessageKeys(MessageEntryID[] messageIDs)
		{
			DataTable table = new DataTable();
			// Keys of several messages collect in one table, one GetExchangeKeys call per
			// identifier.
			foreach (MessageEntryID messageID in KeysOrNone(messageIDs, new MessageEntryID(null, null)))
				Data.GetExchangeKeys(table, messageID);
			return table;
		}

		public DataTable GetExchangeSecurityDescriptorChecksums(MessageEntryID[] messageIDs)
		{
			// Returns the same table as GetExchangeMessageKeys for these messages.
			return GetExchangeMessageKeys(messageIDs);
		}

		public DataRow GetExchangeSecurityDescriptor(Guid checksum)
		{
			// One-checksum case of GetExchangeSecurityDescriptors, taking the first row.
			return FirstRow(GetExchangeSecurityDescriptors(new Guid[] { checksum }));
		}

		public DataTable GetExchangeSecurityDescriptors(Guid[] checksums)
		{
			DataTable table = new DataTable();
			foreach (Guid checksum in KeysOrNone(checksums, Guid.Empty))
				Data.GetSecurityDescriptor(table, checksum);
			return table;
		}
		#endregion

		#region MAPI parts and data
		public DataTable GetMAPIMessageComponents(MessageEntryID messageID)
		{
			return GetMAPIMessageComponents(new MessageEntryID[] { messageID });
		}

		public DataTable GetMAPIMessageComponents(MessageEntryID[] messageIDs)
		{
			DataTable table = new DataTable();
			// One GetComponents call per message, all into the same table.
			foreach (MessageEntryID messageID in KeysOrNone(messageIDs, new MessageEntryID(null, null)))
				Data.GetComponents(table, messageID);
			return table;
		}

		public DataTable GetMessageParts(MessageEntryID messageID)
		{
			DataTable table = new DataTable();
			Data.GetParts(table, messageID, null);
			return table;
		}

		public DataTable GetMessageParts(ItemPrimaryKey2[] partIDs)
		{
			DataTable table = new DataTable();
			// Lookups by part ID leave the message null; GetMessageParts(MessageEntryID) does the
			// reverse to read a message's parts.
			foreach (ItemPrimaryKey2 partID in partIDs)
				Data.GetParts(table, null, partID);
			return table;
		}

		public DataTable GetMessagePart(ItemPrimaryKey2 partID)
		{
			return GetMessageParts(new ItemPrimaryKey2[] { partID });
		}

		public byte[] GetMessagePartData(ItemPrimaryKey2 partID)
		{
			DataRow row = FirstRow(GetMessagePart(partID));
			// Null both for a missing part and for a part whose Data column is DBNull.
			return row == null || row["Data"] is DBNull ? null : (byte[])row["Data"];
		}

		/// <summary>
		/// Where streamed data lies: DataTableName, DataColumnName, DataPointer, Length and its Compression.
		/// </summary>
		public DataTable GetMessageData(ItemPrimaryKey2 dataID)
		{
			DataTable table = new DataTable();
			Data.GetData(table, dataID);
			return table;
		}

		public DataTable GetMessageDataForSequentail(ItemPrimaryKey2 dataID)
		{
			// Same table as GetMessageData; nothing here differs for sequential reading.
			return GetMessageData(dataID);
		}
		#endregion
	}
}
