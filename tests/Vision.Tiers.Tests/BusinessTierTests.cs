/*
 * Exercises the business-tier classes against a live database. Each test writes records through
 * one BT object, commits, and then reads them back through a fresh instance built with the true
 * argument. Stores come from AddStore, which registers an Exchange store owned by the random Owner
 * SID under a new GUID key, so repeated runs do not collide. Folders, messages, parts,
 * attachments, sync state and revision entries then hang off the returned store identifier. The
 * last test checks that a call that throws leaves the earlier writes of its object unsaved.
 */
using System;
using System.Data;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Xml;
using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.Storage;
using Vision.Tiers.Business;
using Vision.Tiers.Business.IO;
using Vision.Tiers.Business.Logs.Revision;
using Vision.Tiers.Business.Stores;
using Xunit;

namespace Vision.Tiers.Tests
{
	/// <summary>
	/// Runs against the database named by the connection setting (Vision.Tiers.Data/db/create.sh).
	/// </summary>
	public class BusinessTierTests
	{
		/// <summary>
		/// A random final sub-authority from 1000 to 99999 gives each test run its own owner SID,
		/// e.g. S-1-5-21-1-2-3-4242, and every store that AddStore creates in that run uses it.
		/// </summary>
		private static readonly SecurityIdentifier Owner = new SecurityIdentifier("S-1-5-21-1-2-3-" + new Random().Next(1000, 100000));

		/// <summary>
		/// The buffer is sized from BinaryLength because GetBinaryForm writes exactly that many
		/// bytes from the given offset.
		/// </summary>
		private static byte[] Sid(SecurityIdentifier sid)
		{
			byte[] data = new byte[sid.BinaryLength];
			sid.GetBinaryForm(data, 0);
			return data;
		}

		/// <summary>
		/// Returns the store's database identifier, and through storeKey the random GUID whose
		/// bytes were stored as its key, so a test can map that GUID back with
		/// TranslateGuidKeyToIdentifier.
		/// </summary>
		private static ItemPrimaryKey2 AddStore(out Guid storeKey)
		{
			storeKey = Guid.NewGuid();
			ItemPrimaryKey2 storeID;
			using (BTStore store = new BTStore())
			{
				store.AddExchangeStore(Sid(Owner), LoginOrigin.Exchange, "owner", "Owner", storeKey.ToByteArray(), new byte[] { 1 }, null,
					StoreSource.Exchange, LoginAssociation.Sender, out storeID);
				store.Commit();
			}
			return storeID;
		}

		[Fact]
		public void ConfigurationValuesAreSetAndReadBack()
		{
			using (BTConfiguration configuration = new BTConfiguration())
			{
				// ExchSyncThreads is set twice before the commit and the read-back expects 6, so a
				// later SetTagValue of the same tag replaces the earlier value rather than adding
				// a second one.
				configuration.SetTagValue(ConfigurationTags.ExchSyncIgnoreMessageClasses, new string[] { "IPM.Note", "IPM.Post" });
				configuration.SetTagValue(ConfigurationTags.ExchSyncThreads, "4");
				configuration.SetTagValue(ConfigurationTags.ExchSyncThreads, "6");
				configuration.Commit();
			}
			using (BTConfiguration configuration = new BTConfiguration(true))
			{
				Assert.Equal(new string[] { "IPM.Note", "IPM.Post" }, configuration.GetTagValues(ConfigurationTags.ExchSyncIgnoreMessageClasses));
				// With an int default, the stored string "6" comes back as the number 6.
				Assert.Equal(6, configuration.GetTagValue(ConfigurationTags.ExchSyncThreads, 0));
				// Tag 0x7fff001e was never set, so the supplied default "x" is returned.
				Assert.Equal("x", configuration.GetTagValue((ConfigurationTags)0x7fff001e, "x"));
			}
		}

		[Fact]
		public void MessageWithPartsAddressesAndAttachmentIsArchivedInOneTransactionAndReadBack()
		{
			// Attachment files go under this folder; the final assertion looks for them in its
			// Attachments subfolder.
			string root = Path.Combine(Path.GetTempPath(), "ValvoLio");
			using (BTConfiguration configuration = new BTConfiguration(true))
				configuration.SetTagValue(ConfigurationTags.AppAttachmentDataLocation, root);
			Guid storeKey;
			ItemPrimaryKey2 storeID = AddStore(out storeKey), folderID, messageID;
			using (BTFolder folder = new BTFolder())
			{
				folder.AddExchangeFolder(null, storeID, new byte[] { 2 }, null, null, "Inbox", new byte[] { 8, 0, 1 }, null, FolderFlags.None,
					"IPF.Note", out folderID);
				folder.Commit();
			}

			XmlDocument xml = new XmlDocument();
			xml.LoadXml("<Message><Section subject=\"Hello\"/></Message>");
			byte[] body = Encoding.Unicode.GetBytes("Body text");
			// The message row, XML part, body data, Exchange keys, sender, recipients and
			// attachment are all added through this one BTMessage and committed together at the
			// end.
			using (BTMessage message = new BTMessage())
			{
				message.Add(storeID, folderID, DateTime.UtcNow, DateTime.UtcNow, DateTime.UtcNow, "Hello", IMPORTANCE.IMPORTANCE_NORMAL, false,
					EDITORFORMAT.PlainText, false, false, 100, "Sender", "IPM.Note", out messageID);
				MessageEntryID entryID = new MessageEntryID(messageID, storeID);
				// Only the first returned part is used; its PartID is linked below as the
				// message's XML part.
				ItemPrimaryKey2 part = message.AddExchangeXMLMessageParts(new XmlNode[] { xml.DocumentElement })[0].PartID;
				ItemPrimaryKey2 bodyID;
				message.AddData(new MemoryStream(body), PropTag.PR_BODY_W, ToolBox.GetChecksum(Guid.NewGuid().ToByteArray()), 0, out bodyID);
				message.AddExchangeData(entryID, new byte[] { 3 }, new byte[] { 4 }, DateTime.UtcNow, new byte[] { 8, 0, 1 });
				// Links the part and body identifiers to the message; the read-back finds them
				// again in the MAPIMessagePart and Body columns.
				message.LinkMAPIComponents(entryID, null, part, null, null, null, null, null, null, null, bodyID, DataType.PT_UNICODE, null,
					DataType.PT_UNICODE, null);
				new BTSender(message).Add(new ItemPrimaryKey2(1L), entryID, SenderType.From);
				// There are two recipients, TO and CC, which is the count the read-back expects.
				new BTRecipient(message).Add(0, entryID, RECIPIENT.MAPI_TO, 0, Guid.NewGuid());
				new BTRecipient(message).Add(1, entryID, RECIPIENT.MAPI_CC, 0, Guid.NewGuid());
				ItemPrimaryKey2 dataID;
				using (BTAttachment attachment = new BTAttachment(message))
				{
					attachment.AddData(Guid.NewGuid(), new MemoryStream(new byte[] { 5, 6, 7 }), ".bin", out dataID);
					// The attachment row points at the data stored just above through dataID.
					attachment.Add(new AttachmentEntryID(new ItemPrimaryKey2(0), messageID, storeID), dataID, "a.bin", ".bin", 1, "", "", "", -1, 0);
				}
				// Raises the store's counter by one message, which is read back later as
				// TotalMessages 1.
				message.IncrementMessageCounters(storeID, 1, 1, false);
				message.Commit();
			}

			MessageEntryID id = new MessageEntryID(messageID, storeID);
			using (BTMessage message = new BTMessage(true))
			{
				Assert.Equal("Hello", message.GetMessage(id, StoreSource.All).Rows[0]["Subject"]);
				// The message is found by the same two keys that were passed to AddExchangeData.
				Assert.True(message.PingExchangeMessage(storeID, new byte[] { 3 }, new byte[] { 4 }));
				Assert.Equal(2, message.GetRecipients(id).Rows.Count);

				DataRow components = message.GetMAPIMessageComponents(id).Rows[0];
				DataRow part = message.GetMessagePart(new ItemPrimaryKey2(Convert.ToInt64(components["MAPIMessagePart"]))).Rows[0];
				// The part is stored compressed, with its method in the Compression column;
				// decompressing it must give back the original XML text.
				using (Stream partStream = BTCompressedStream.OpenCompressedReader(new MemoryStream((byte[])part["Data"]), Convert.ToInt32(part["Compression"])))
					Assert.Equal(xml.DocumentElement.OuterXml, new StreamReader(partStream).ReadToEnd());

				ItemPrimaryKey2 bodyID = new ItemPrimaryKey2(Convert.ToInt64(components["Body"]));
				// The body row names the table that holds its data, which the sequential reader
				// needs alongside the identifier. The bytes were UTF-16, so they are read back
				// with Encoding.Unicode.
				DataRow data = message.GetMessageDataForSequentail(bodyID).Rows[0];
				using (Stream reader = new BTStreamSequentialReader(bodyID, (string)data["DataTableName"]))
					Assert.Equal("Body text", new StreamReader(reader, Encoding.Unicode).ReadToEnd());

				DataRow attachmentRow = message.GetAttachments(id, StoreSource.All).Rows[0];
				Assert.Equal(3L, Convert.ToInt64(attachmentRow["Size"]));
				// The Data column holds the UTF-8 bytes of a file name under root\Attachments. The
				// 3 bytes written earlier are reported as Size 3.
				Assert.True(File.Exists(root + "\\Attachments\\" + Encoding.UTF8.GetString((byte[])attachmentRow["Data"])));
			}
			using (BTFolder folder = new BTFolder(true))
				Assert.Equal("\\Inbox", folder.GetFolderPath(folderID, storeID).Rows[0]["Path"]);
			using (BTStore store = new BTStore(true))
			{
				Assert.Equal(storeID, store.TranslateGuidKeyToIdentifier(storeKey));
				Assert.Equal(1L, store.GetCounters(storeID).Rows[0]["TotalMessages"]);
			}
			// Ownership holds only for the SID the store was created with.
			Assert.True(new BTLogin().IsPrimaryStoreOwner(Owner, storeID));
			Assert.False(new BTLogin().IsPrimaryStoreOwner(new SecurityIdentifier("S-1-5-21-9-9-9-9"), storeID));
		}

		[Fact]
		public void FolderSyncStateIsWrittenInPiecesAndReadBack()
		{
			Guid storeKey;
			ItemPrimaryKey2 storeID = AddStore(out storeKey), folderID;
			byte[] sourceKey = Guid.NewGuid().ToByteArray();
			using (BTFolder folder = new BTFolder())
			{
				folder.AddExchangeFolder(null, storeID, sourceKey, null, null, "Root", null, null, FolderFlags.Root, "", out folderID);
				// The sync-state row supplies the pointer, table and column that BTStream needs,
				// and the folder object is passed in so that the writes are committed with it.
				DataRow state = folder.GetExchangeFolderSyncState(sourceKey, storeID);
				using (BTStream stream = new BTStream((byte[])state["ContentStatePointer"], (string)state["DataTableName"],
					(string)state["ContentStateColumnName"], folder, 0))
				{
					// The two writes append to each other: the read-back expects bytes 1 to 5 in
					// order.
					stream.Write(new byte[] { 1, 2, 3 }, 0, 3);
					stream.Write(new byte[] { 4, 5 }, 0, 2);
				}
				folder.Commit();
			}
			using (BTFolder folder = new BTFolder(true))
			{
				DataRow state = folder.GetExchangeFolderSyncState(sourceKey, storeID);
				MemoryStream read = new MemoryStream();
				// The stored ContentStateLength tells the reading stream how many bytes to return.
				ToolBox.CopyStream(new BTStream((byte[])state["ContentStatePointer"], (string)state["DataTableName"],
					(string)state["ContentStateColumnName"], Convert.ToInt64(state["ContentStateLength"])), read);
				Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, read.ToArray());
			}
		}

		[Fact]
		public void InternalLoginIsCheckedAgainstItsProtectedPassword()
		{
			string account = "admin" + Guid.NewGuid().ToString("N");
			// The password is protected with DPAPI at machine scope; the read-back expects
			// BTBase.Decrypt to recover the plain text.
			byte[] password = ProtectedData.Protect(Encoding.UTF8.GetBytes("secret"), null, DataProtectionScope.LocalMachine);
			new BTLogin().Add(password, LoginOrigin.Internal, account, "Administrator");

			// GetInternal returns the row of a matching account, and null for an account name that
			// does not exist.
			DataRow row = new BTLogin().GetInternal(account, "secret");
			Assert.Equal("secret", Encoding.UTF8.GetString(BTBase.Decrypt((byte[])row["Data"])));
			Assert.Null(new BTLogin().GetInternal(account + "x", "secret"));
		}

		[Fact]
		public void RevisionSessionKeepsItsEntriesAndRequests()
		{
			Guid storeKey;
			ItemPrimaryKey2 storeID = AddStore(out storeKey), entryID;
			// Alice of the directory stand-in (stubs/Directory/seed.ldif).
			SecurityIdentifier alice = new SecurityIdentifier(Convert.FromBase64String("AQUAAAAAAAUVAAAATSwbOnhWNBJMXW5/UAQAAA=="), 0);
			// StartSession and the end of the using block bracket the session, so its entries are
			// expected to be start, search and end.
			using (BTRevisionLog log = new BTRevisionLog(alice))
			{
				log.StartSession();
				entryID = log.AddEntry(RevisionLogEntry.Search, "search");
				// Links message 7 of this store to the search entry.
				log.AddItemEntry(entryID, new MessageEntryID(7L, (int)storeID.Identifier));
				Assert.Equal(7L, log.GetEntries(entryID).Rows[0]["MessageID"]);
			}
			using (BTRevisionLog log = new BTRevisionLog())
			{
				DataRow[] entries = log.GetEntries().Select();
				// The session is located through the search entry's row, and then exactly its
				// three entries are compared, in order.
				object session = entries.First(r => Convert.ToInt64(r["Identifier"]) == entryID.Identifier)["SessionID"];
				Assert.Equal(new short[] { (short)RevisionLogEntry.SessionStart, (short)RevisionLogEntry.Search, (short)RevisionLogEntry.SessionEnd },
					entries.Where(r => r["SessionID"].Equals(session)).Select(r => Convert.ToInt16(r["Type"])));
			}

			Guid chain = Guid.NewGuid();
			// A request that carries a message ID is typed as a message deletion.
			BTRevisionRequest request = BTRevisionRequest.Add(chain, storeID, new ItemPrimaryKey2(7L), null, "why");
			Assert.Equal(RevisionStoreRequest.DeleteMessage, request.Type);
			using (BTTransactable batch = new BTTransactable())
			{
				// Delete is given the batch and is expected to take effect with its Commit.
				BTRevisionRequest.Delete(request.Identifier, batch);
				batch.Commit();
			}
			Assert.Empty(new BTRevisionRequestCollection(chain));
			// The log deletes a whole chain at once.
			BTRevisionRequest.Add(chain, storeID, new ItemPrimaryKey2(7L), null, "why");
			// The second request has no message ID, and DeleteRequests removes both requests by
			// their chain.
			BTRevisionRequest.Add(chain, storeID, null, null, "why");
			using (BTRevisionLog log = new BTRevisionLog())
				log.DeleteRequests(chain);
			Assert.Empty(new BTRevisionRequestCollection(chain));
		}

		[Fact]
		public void FailingCallRollsItsTransactionBack()
		{
			Guid storeKey;
			// messageID starts as null so that it can be used after the using block.
			ItemPrimaryKey2 storeID = AddStore(out storeKey), messageID = null;
			using (BTMessage message = new BTMessage())
			{
				message.Add(storeID, null, DateTime.UtcNow, DateTime.UtcNow, DateTime.UtcNow, "Lost", IMPORTANCE.IMPORTANCE_NORMAL, false,
					EDITORFORMAT.PlainText, false, false, 1, "", "IPM.Note", out messageID);
				AttachmentEntryID attachmentID = new AttachmentEntryID(new ItemPrimaryKey2(0), messageID, storeID);
				// The first embedded attachment succeeds; adding the same attachment ID again is
				// expected to throw.
				message.AddEmbedded(attachmentID, new ItemPrimaryKey2(1L), "", -1);
				Assert.ThrowsAny<Exception>(() => message.AddEmbedded(attachmentID, new ItemPrimaryKey2(1L), "", -1));
			}
			using (BTMessage message = new BTMessage(true))
				Assert.Empty(message.GetMessage(new MessageEntryID(messageID, storeID), StoreSource.All).Rows);
		}
	}
}
