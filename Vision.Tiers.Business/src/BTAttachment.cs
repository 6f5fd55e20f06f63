namespace Vision.Tiers.Business
{
	using System;
	using System.Data;
	using System.IO;
	using System.Text;
	using Vision.Common;
	using Vision.Common.Identifiers;
	using Vision.Common.Storage;
	using Vision.Tiers.Data;

	/// <summary>
	/// Attachments of archived messages. Their data is kept once per checksum as a file under the
	/// configured attachment folder; the row holds its path relative to that folder.
	/// </summary>
	public class BTAttachment : BTTransactable
	{
		private const string AttachmentsFolder = "attachments";

		public BTAttachment()
		{
		}

		public BTAttachment(bool autoCommit)
			: base(autoCommit)
		{
		}

		public BTAttachment(BTTransactable parent)
			: base(parent)
		{
		}

		private DTAttachment Data
		{
			get { return new DTAttachment(DataLayerTransaction, ConnectionString); }
		}

		public void Add(AttachmentEntryID attachmentID, ItemPrimaryKey2 attachmentDataID, string displayName, string extension, uint method,
			string contentType, string contentID, string contentLocation, int renderingPosition, int flags)
		{
			Data.Add(attachmentID, attachmentDataID, displayName, extension, method, contentType, Encoding.UTF8.GetBytes(contentID ?? ""),
				Encoding.UTF8.GetBytes(contentLocation ?? ""), renderingPosition, flags);
		}

		/// <summary>
		/// Stores the rest of the stream under its checksum; a checksum already stored only counts one more instance.
		/// </summary>
		public void AddData(Guid checksum, Stream data, string fileExtension, out ItemPrimaryKey2 attachmentDataID)
		{
			string relativePath = checksum.ToString("N").Substring(0, 2) + "\\" + checksum.ToString("N") + fileExtension;
			int instances;
			Data.AddData(checksum, data.Length - data.Position, (int)DataLocation.FileSystem, Encoding.UTF8.GetBytes(relativePath),
				out attachmentDataID, out instances);
			if (instances == 1)
			{
				string fileName;
				using (BTConfiguration configuration = new BTConfiguration(true))
				{
					fileName = configuration.AttachmentDataLocation;
				}
				if (!fileName.ToLower().EndsWith(AttachmentsFolder))
					fileName += "\\Attachments\\";
				fileName += relativePath;
				Directory.CreateDirectory(Path.GetDirectoryName(fileName));
				using (FileStream file = new FileStream(fileName, FileMode.Create, FileAccess.Write))
					ToolBox.CopyStream(data, file);
			}
		}

		public DataTable GetAttachment(AttachmentEntryID attachmentID, StoreSource source)
		{
			return GetAttachments(new AttachmentEntryID[] { attachmentID }, source);
		}

		public DataTable GetAttachment(AttachmentShortTermIdentifier attachmentID, StoreSource source)
		{
			return GetAttachments(new AttachmentShortTermIdentifier[] { attachmentID }, source);
		}

		public DataTable GetAttachments(AttachmentEntryID[] attachmentIDs, StoreSource source)
		{
			DataTable table = new DataTable();
			foreach (AttachmentEntryID attachmentID in KeysOrNone(attachmentIDs, new AttachmentEntryID(null, null, null)))
				Data.Get(table, attachmentID.AttachmentID, attachmentID.MesssageID, attachmentID.StoreID, null);
			return table;
		}

		public DataTable GetAttachments(AttachmentShortTermIdentifier[] attachmentIDs, StoreSource source)
		{
			DataTable table = new DataTable();
			foreach (AttachmentShortTermIdentifier attachmentID in attachmentIDs)
				Data.Get(table, attachmentID.AttachmentID, attachmentID.MessageID, null, attachmentID.StoreKey);
			return table;
		}

		public DataTable GetAttachmentsDataChecksums(AttachmentEntryID[] attachmentIDs)
		{
			return GetAttachments(attachmentIDs, StoreSource.All);
		}

		/// <summary>
		/// The attachment folder (Root) and how the attachment's data is kept (DataLocation).
		/// </summary>
		public DataRow GetRoot(AttachmentEntryID attachmentID)
		{
			DataTable table = new DataTable();
			Data.GetRoot(table, attachmentID);
			return FirstRow(table);
		}

		/// <summary>
		/// The messages of the store that hold any of the attachment data.
		/// </summary>
		public DataTable GetRelatedMessages(ItemPrimaryKey2[] attachmentDataIDs, ItemPrimaryKey2 storeID)
		{
			DataTable table = new DataTable();
			foreach (ItemPrimaryKey2 attachmentDataID in KeysOrNone(attachmentDataIDs, null))
				Data.GetRelatedMessages(table, attachmentDataID, storeID);
			return table;
		}
	}
}
