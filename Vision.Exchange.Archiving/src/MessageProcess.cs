/*
 * Archives one MAPI message into the data tier, and does most of the work at construction time.
 * Initialize syncs the RTF, stores attachment data and the streamed body, RTF and transport-header
 * properties with their checksums, then copies the other properties and the recipients into an
 * XMLMessage whose sections are stored as message parts. Commit later opens a BTMessage, adds the
 * message row, and links the stored parts, common properties and attachments to it, retrying on
 * SQL Server deadlocks. An embedded message is handled by a nested MessageProcess created with the
 * embedded flag. If finalizing fails, CleanUp removes the embedded messages that were already
 * stored.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.IID;
using Vision.Common.IO;
using Vision.Common.Product;
using Vision.Common.Storage;
using Vision.Common.StructuredStorage;
using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.CSharp.Client.Values;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.XML;
using Vision.Tiers.Business;
using Vision.Tiers.Data;

namespace Vision.Exchange.Archiving
{
	public partial class MessageProcess : IDisposable
	{
		/* Inner class to temporary store data */
		private class CommonProperty
		{
			/// <summary>
			/// Checksum of the streamed data. When applyChecksumToDest is set, the same value is
			/// written into the XML copy in place of the content.
			/// </summary>
			public Guid CheckSum;
			/// <summary>
			/// Key returned by AddData for the stored data; FinalizeMessage later passes it to
			/// LinkMAPIComponents.
			/// </summary>
			public ItemPrimaryKey2 DataInstanceID;
			/// <summary>
			/// The tag that was actually read, which may be the 8-bit form of a Unicode tag. It is
			/// the key in _PreProcessedCommonProperties and decides the body and header data type.
			/// </summary>
			public PropTag Tag; 
		}

		/// <summary>
		/// Common base for stored attachments: it sorts by DestNumber through IComparable and can
		/// be disposed so subclasses can free what they hold.
		/// </summary>
		private abstract class Attachment : IComparable, IDisposable
		{
			/// <summary>
			/// Stays -1 when the source has no PR_RENDERING_POSITION, because -1 is also the
			/// default passed to GetTagValue.
			/// </summary>
			public int RenderingPosition = -1;
			public string DisplayName;
			public uint DestNumber;
			public ItemPrimaryKey2 AttachmentDataID;

			/// <summary>
			/// Orders attachments by DestNumber, so FinalizeAttachments processes numbers 3, 1, 2
			/// as 1, 2, 3. Any non-Attachment object compares as equal.
			/// </summary>
			public int CompareTo(object obj)
			{
				if(obj is Attachment)
				{
					Attachment opp = (Attachment)obj;
					return this.DestNumber.CompareTo(opp.DestNumber);
				}
				else
					return 0;
			}
			
			/// <summary>
			/// No-op here; only OLEAttachment has a resource to release.
			/// </summary>
			public virtual void Dispose()
			{}
		}

		private class BinaryAttachment : Attachment
		{
			/// <summary>
			/// These empty defaults stand until ParseBinaryAttachmentProperties overwrites them
			/// with the source values or with its own "" defaults.
			/// </summary>
			public string Extension = "", MimeTag = "", ContentID = "", ContentLocation = "";
			/// <summary>
			/// Method stays -1 until parsed. Flags is passed unchanged to BTAttachment.Add in
			/// FinalizeAttachmentStream.
			/// </summary>
			public int Method = -1, Flags;
			public Guid CheckSum;
		}

		private class OLEAttachment : BinaryAttachment
		{
			/// <summary>
			/// Records which interface and which tag PreProcessOLEAttachment succeeded with,
			/// together with the temporary file that holds the copied data.
			/// </summary>
			public Guid IID;			
			public PropTag Tag; 
			public TempFile TempFile;

			/// <summary>
			/// Errors from disposing the temporary file are swallowed, and the field is nulled so a
			/// second Dispose does nothing.
			/// </summary>
			public override void Dispose()
			{
				try
				{
					if(TempFile!=null)
					{
						TempFile.Dispose();
						TempFile = null;
					}
				}
				catch{}
				finally
				{									
					base.Dispose();
				}
			}
		}

		private class EmbeddedMessage : Attachment
		{				
			/// <summary>
			/// EntryID is the stored nested message. Messages holds every message ID stored while
			/// processing it, including its own. Attachments is the nested binary and OLE count.
			/// </summary>
			public MessageEntryID EntryID;
			public ArrayList Messages;
			public int Attachments;
		}
		/* End */

		/* Members */
		private CSCMessage _MAPIMessage = null;
		private ItemPrimaryKey2 _StoreID;
		private ItemPrimaryKey2 _FolderID;
		private bool _Journaled=false;
		private bool _Embedded=false;
		/// <summary>
		/// Keyed by PropTag; Hashtable.Add throws if the same tag is added twice.
		/// </summary>
		private Hashtable _PreProcessedCommonProperties = new Hashtable();
		/// <summary>
		/// Holds Attachment objects; FinalizeAttachments sorts the list in place by DestNumber
		/// before using it.
		/// </summary>
		private ArrayList _PreProcessedAttachments = new ArrayList();
		/// <summary>
		/// These three collections are only cleared, in Dispose.
		/// </summary>
		private ArrayList _PreProcessedRecipients = new ArrayList();
		private Hashtable _PreProcessedSenders = new Hashtable();
		private Hashtable _PreProcessedReceivers = new Hashtable();
		/// <summary>
		/// XML copy of the message. For the streamed common properties, this copy holds the 16-byte
		/// checksum instead of the content.
		/// </summary>
		private XMLMessage _MAPIDestination = new XMLMessage();
		/// <summary>
		/// Filled once in Initialize from AddExchangeXMLMessageParts; FinalizeMessage reads it to
		/// find each part's ID.
		/// </summary>
		private System.Collections.Generic.List<DTMAPIPart> _AddedXMLMessageParts;
		/* End */

		/* Properties */
		protected internal CSCMessage MAPIMessage
		{
			get
			{
				return _MAPIMessage;
			}
			set
			{
				_MAPIMessage=value;
			}
		}

		/// <summary>
		/// With PreserveSig the HRESULT comes back as an int, which CheckRTFSync ignores.
		/// </summary>
		[DllImport("mapi32.dll", PreserveSig = true)]
		static extern int RTFSync(IntPtr lpMessage, uint ulFlags, out bool lpfMessageUpdated);

		/// <summary>
		/// Checks the RTF in sync property and syncs RTF
		/// </summary>
		/// <param name="source">Message to check</param>
		private void CheckRTFSync(IIMessage source)
		{
			bool updated = true;

			// Only objects exposed through the MAPI interface are checked; all others are left as
			// they are.
			if(source.InterfaceType == InterfaceType.MAPI)
			{
				SSPropValue[] props;
				source.GetProps(new SSPropTagArray(new PropTag[]{PropTag.PR_RTF_IN_SYNC}), 0, out props);
				// Syncs when PR_RTF_IN_SYNC is present and false, or when reading it fails with
				// MAPI_E_NOT_FOUND. Any other error leaves the message untouched.
				if(ToolBox.IdentifyDataType(props[0].ulPropTag)!=DataType.PT_ERROR)
				{
					if(!(bool)props[0].TagValue)
						RTFSync(source.COMPointer, 1, out updated);
				}
				else if(ToolBox.IntToUint((int)props[0].TagValue)==(uint)SCODE.MAPI_E_NOT_FOUND)
					RTFSync(source.COMPointer, 1, out updated);
			}

		}
		
		/// <summary>
		/// Check if CDO or MAPI Online System
		/// </summary>
		private bool SupportsUnicode
		{
			get
			{
				// Rereads PR_MESSAGE_CLASS_W on every access. A non-empty value selects Unicode;
				// an empty or missing value selects 8-bit strings.
				string messageClass = (string)_MAPIMessage.GetTagValue(PropTag.PR_MESSAGE_CLASS_W, "");
				if(messageClass!="")
					return true;

				return false;
			}
		}
		/* End */

		/// <summary>
		/// Class constructor
		/// </summary>
		/// <param name="storeID">Primary key of the store (mailbox)</param>
		/// <param name="folderID">Primary of the folder</param>
		/// <param name="mapiMessage">Message to process</param>
		/// <param name="journaled">Journaled status of the message</param>
		public MessageProcess(ItemPrimaryKey2 storeID, ItemPrimaryKey2 folderID, CSCMessage mapiMessage, bool journaled)
		{
			Initialize(storeID, folderID, mapiMessage, journaled);
		}

		/// <summary>
		/// Class constructor for embedded messaging support
		/// </summary>
		/// <param name="storeID">Primary key of the store (mailbox)</param>
		/// <param name="folderID">Primary of the folder</param>
		/// <param name="mapiMessage">Message to process</param>
		/// <param name="journaled">Journaled status of the message</param>
		/// <param name="embedded">Is embedded message</param>
		protected internal MessageProcess(ItemPrimaryKey2 storeID, ItemPrimaryKey2 folderID, CSCMessage mapiMessage, bool journaled, bool embedded)
		{
			// Set before Initialize so the flag is in place for the later FinalizeMessage call
			// that records it.
			_Embedded = embedded;
			Initialize(storeID, folderID, mapiMessage, journaled);
		}	

		private void Initialize(ItemPrimaryKey2 storeID, ItemPrimaryKey2 folderID, CSCMessage mapiMessage, bool journaled)
		{
			_StoreID = storeID;
			_FolderID = folderID;
			_MAPIMessage = mapiMessage;
			_Journaled = journaled;

			// Runs first so that the PR_RTF_COMPRESSED stream read by PreProcessCommonProperties
			// reflects the current body.
			CheckRTFSync((IIMessage)_MAPIMessage.COMObject);

			// First of all process attachments
			// Large attachement (Add to file storage) before all other messages parts
			PreProcessAttachments();

			// Store before all other messages parts
			PreProcessCommonProperties();
			
			// Copy message properties from MAPI message to XML message
			PropTag [] propTagExclude = new PropTag[]{PropTag.PR_RTF_COMPRESSED, PropTag.PR_BODY_W, PropTag.PR_BODY, PropTag.PR_MESSAGE_ATTACHMENTS, PropTag.PR_MESSAGE_RECIPIENTS, PropTag.PR_HTML, PropTag.PR_GW_MTSOUT_ENTRYID, PropTag.PR_INTERNET_ARTICLE_NUMBER, PropTag.PR_BODY_HTML_W, PropTag.PR_BODY_HTML, PropTag.PR_TRANSPORT_MESSAGE_HEADERS_W, PropTag.PR_TRANSPORT_MESSAGE_HEADERS, PropTag.PR_NT_SECURITY_DESCRIPTOR, PropTag.PR_URL_NAME_W, PropTag.PR_URL_NAME, PropTag.PR_URL_COMP_NAME_W, PropTag.PR_URL_COMP_NAME, PropTag.PR_URL_COMP_NAME_SET, PropTag.PR_URL_COMP_NAME_POSTFIX};
			// The excluded tags are not copied into the XML. Body, RTF and transport headers are
			// stored as common properties, their XML entries holding only the checksum. The
			// security descriptor goes through AddExchangeData, and the attachment and recipient
			// tables are handled separately.
			CopyData((IIMessage)_MAPIMessage.COMObject, _MAPIDestination, propTagExclude);

			// Copy recipients (will be inserted later)
			MAPIXML xmlConverter = new MAPIXML();
			// Same Unicode choice as CopyData, so recipients and properties use one string form.
			MAPIDEF option = MAPIDEF.MAPI_NONE;
			if(SupportsUnicode)
				option = MAPIDEF.MAPI_UNICODE;

			xmlConverter.CopyRecipients((IIMessage)_MAPIMessage.COMObject, _MAPIDestination, option);
			
			// Save changes
			_MAPIDestination.SaveChanges(0);

			// Public connector
			System.Xml.XmlNode[] xmlNodes = new System.Xml.XmlNode[] {	_MAPIDestination.Message.Section, 
																	  _MAPIDestination.Message.NamedID,
																	  _MAPIDestination.Receivers.Section, 
																	  _MAPIDestination.Senders.Section, 
																	  _MAPIDestination.Attachments.Section,
																	  _MAPIDestination.Recipients.Section,
																	  _MAPIDestination.NamedProperties.Section,
																	  _MAPIDestination.Binaries}; 

			// The parts are added through a BTMessage separate from the one Commit uses; the
			// returned list is kept for FinalizeMessage.
			using(BTMessage btMessage = new BTMessage(true))
				_AddedXMLMessageParts = btMessage.AddExchangeXMLMessageParts(xmlNodes);
		}

		/// <summary>
		/// Deletes from the data tier every message stored for this message's embedded attachments,
		/// nested ones included, since each EmbeddedMessage.Messages already lists its descendants.
		/// The removals run in ascending identifier order and are committed together. The top-level
		/// message itself is not removed here.
		/// </summary>
		internal void CleanUp()
		{
			// Get a list of embedded messages and remove them too
			ArrayList arMessages = new ArrayList();
			foreach(Attachment attachment in _PreProcessedAttachments)
			{				
				if(attachment is EmbeddedMessage)
				{
					EmbeddedMessage embeddedMessageAttachment = attachment as EmbeddedMessage;
					arMessages.AddRange(embeddedMessageAttachment.Messages);
				}
			}

			ArrayList identifiers = new ArrayList();			
			foreach(MessageEntryID embeddedMessage in arMessages)
				identifiers.Add(embeddedMessage.MesssageID.Identifier);
			
			identifiers.Sort();
			using(BTMessage btMessage = new BTMessage())
			{
				foreach(object messageID in identifiers)
				{
					// Rebuilds each entry ID from the sorted identifier and this instance's store
					// key.
					MessageEntryID mID = new MessageEntryID(new ItemPrimaryKey2(Convert.ToInt64(messageID)), _StoreID);
					btMessage.Remove(mID);
				}
				btMessage.Commit();
			}
			// End
		}

		/// <summary>
		/// Runs FinalizeMessage in one BTMessage transaction. On SQL error 1205 (deadlock victim)
		/// it waits a random 1 to 999 ms and calls itself again. Trace: the call with runNumber 0
		/// fails and the count becomes 1, so it retries. This continues until the call with
		/// runNumber 4 fails and the count becomes 5, which gives five attempts in all. After that,
		/// or on any other error, CleanUp runs and the exception is rethrown. An exception from a
		/// nested retry leaves this catch block directly, so CleanUp runs only once, in the
		/// innermost call.
		/// </summary>
		private MessageEntryID Commit(int runNumber, out ArrayList messages, out int attachments)
		{			
			MessageEntryID mID = null;

			try
			{
				using(BTMessage btMessage = new BTMessage())
				{
					mID = FinalizeMessage(btMessage, out messages, out attachments);					
					
					// Commit transaction
					btMessage.Commit();
				}
			}
			catch(System.Data.SqlClient.SqlException sqlex)
			{		
				// Retry deadlock
				runNumber=runNumber+1;
				// SQL Server deadlock
				if(sqlex.Number==1205 && runNumber<5)
				{
					Random rand = new Random();
					int rNum = rand.Next(1, 1000);
					System.Threading.Thread.Sleep(rNum);
					mID = Commit(runNumber, out messages, out attachments);
				}
				else
				{
					CleanUp();					
					throw sqlex;
				}
			}
			catch
			{
				CleanUp();				
				throw;
			}

			return mID;
		}

		/// <summary>
		/// Commit the message to Data Tier
		/// </summary>		
		public MessageEntryID Commit()
		{			
			ArrayList messages = null;
			int attachments = 0;
			MessageEntryID mID = Commit(0, out messages, out attachments);

			using(BTMessage btMessage = new BTMessage())
			{			
				btMessage.IncrementMessageCounters(_StoreID, messages.Count, attachments, _Journaled);
				btMessage.Commit();
			}

			return mID;
		}

		/// <summary>
		/// Both overloads copy the properties not listed in exludeTags into the XML, in Unicode
		/// when SupportsUnicode is true. This one reads from a MAPI property object and the other
		/// from a table row.
		/// </summary>
		private void CopyData(IIMAPIProp sourceProperties, XMLProperties destinationProperties, PropTag[] exludeTags)
		{						
			MAPIDEF option = MAPIDEF.MAPI_NONE;
			if(SupportsUnicode)
				option = MAPIDEF.MAPI_UNICODE;

			MAPIXML xmlConverter = new MAPIXML();
			xmlConverter.CopyProperties(exludeTags, sourceProperties, destinationProperties, option);
		}

		private void CopyData(CSCRow sourceProperties, XMLProperties destinationProperties, PropTag[] exludeTags)
		{			
			MAPIDEF option = MAPIDEF.MAPI_NONE;
			if(SupportsUnicode)
				option = MAPIDEF.MAPI_UNICODE;
			
			MAPIXML xmlConverter = new MAPIXML();
			xmlConverter.CopyProperties(exludeTags, sourceProperties.Row, destinationProperties, option);
		}

		/// <summary>
		/// Finish the process by inserting final message into data tier
		/// </summary>
		/// <param name="btMessage"></param>
		/// <param name="messages"></param>
		/// <param name="attachments"></param>
		/// <returns>Message entry id</returns>
		internal MessageEntryID FinalizeMessage(BTMessage btMessage, out ArrayList messages, out int attachments)
		{
			// Reads the header values, falling back to the given defaults when a property is
			// missing, and adds the message row to obtain its new key. The second overload then
			// links the parts and attachments. Example: with one embedded message that has no
			// children, messages ends as [embeddedID, thisID], so Count is 2.
			DateTime clientSubmitTime = (DateTime)_MAPIMessage.GetTagValue(PropTag.PR_CLIENT_SUBMIT_TIME, DateTime.MinValue);
			DateTime messageDeliveryTime = (DateTime)_MAPIMessage.GetTagValue(PropTag.PR_MESSAGE_DELIVERY_TIME, DateTime.MinValue);
			DateTime creationTime = (DateTime)_MAPIMessage.GetTagValue(PropTag.PR_CREATION_TIME, DateTime.MinValue);

			// Importance and editor format are read as int and converted through IntToUint before
			// the enum cast; defaults are normal importance and unknown editor.
			IMPORTANCE importance = (IMPORTANCE)Vision.Common.ToolBox.IntToUint((int)_MAPIMessage.GetTagValue(PropTag.PR_IMPORTANCE, (int)IMPORTANCE.IMPORTANCE_NORMAL));

			// The Unicode tag is tried first, then the 8-bit tag, then "".
			string subject = (string)_MAPIMessage.GetTagValue(PropTag.PR_SUBJECT_W, PropTag.PR_SUBJECT_A, "");
			EDITORFORMAT messageEditor = (EDITORFORMAT)Vision.Common.ToolBox.IntToUint((int)_MAPIMessage.GetTagValue(PropTag.PR_MSG_EDITOR_FORMAT, (int)EDITORFORMAT.EDITOR_FORMAT_DONTKNOW));
			bool rtfInSync = (bool)_MAPIMessage.GetTagValue(PropTag.PR_RTF_IN_SYNC, false);
			int messageSize = (int)_MAPIMessage.GetTagValue(PropTag.PR_MESSAGE_SIZE, 0);
			string senderName = (string)_MAPIMessage.GetTagValue(PropTag.PR_SENDER_NAME_W, PropTag.PR_SENDER_NAME_A, "");
			string messageClass = (string)_MAPIMessage.GetTagValue(PropTag.PR_MESSAGE_CLASS_W, PropTag.PR_MESSAGE_CLASS_A, "");

			ItemPrimaryKey2 messageID = null;
			btMessage.Add(_StoreID, _FolderID, clientSubmitTime, messageDeliveryTime, creationTime, subject, importance, _Journaled, messageEditor, _Embedded, rtfInSync, messageSize, senderName, messageClass, out messageID);
			MessageEntryID mID = new MessageEntryID(messageID, _StoreID);
			FinalizeMessage(btMessage, mID, out messages, out attachments);
			messages.Add(mID);
			
			return mID;
		}

		/// <summary>
		/// Attaches everything prepared in the constructor to an existing message key, so an
		/// embedded message can be finalized inside its parent's transaction.
		/// </summary>
		protected internal void FinalizeMessage(BTMessage btMessage, MessageEntryID messageID, out ArrayList messages, out int attachments)
		{			
			byte[] sourceKey = (byte[])_MAPIMessage.GetTagValue(PropTag.PR_SOURCE_KEY, null);
			byte[] changeKey = (byte[])_MAPIMessage.GetTagValue(PropTag.PR_CHANGE_KEY, null);

			DateTime lastModificationTime = (DateTime)_MAPIMessage.GetTagValue(PropTag.PR_LAST_MODIFICATION_TIME, DateTime.MinValue);

			// The security descriptor and search key default to empty arrays, while the source and
			// change keys default to null.
			byte[] securityDescriptor = (byte[])_MAPIMessage.GetTagValue(PropTag.PR_NT_SECURITY_DESCRIPTOR, new byte[0]);
			byte[] searchKey = (byte[])_MAPIMessage.GetTagValue(PropTag.PR_SEARCH_KEY, new byte[0]);			

			btMessage.AddExchangeData(messageID, sourceKey, changeKey, lastModificationTime, securityDescriptor);		
		
			ItemPrimaryKey2 xmlHeaderID = null, publicConnectorID = null, recipientHeaderID = null, attachmentHeaderID = null, attachmentID = null, recipientID = null, sendersHeaderID = null, receiversHeaderID = null;
			// Picks each part's ID by type. A type that never appears leaves its ID null; if a
			// type repeats, the last one wins.
			foreach(DTMAPIPart messagePart in _AddedXMLMessageParts)
			{
				switch(messagePart.Part)
				{
					case MessagePart.AttachmentHeader:
						attachmentHeaderID = messagePart.PartID;
						break;
					case MessagePart.Attachments:
						attachmentID = messagePart.PartID;
						break;
					case MessagePart.RulesConnector:
						xmlHeaderID = messagePart.PartID;
						break;
					case MessagePart.ReceiversHeader:
						receiversHeaderID = messagePart.PartID;
						break;
					case MessagePart.RecipientHeader:
						recipientHeaderID = messagePart.PartID;
						break;
					case MessagePart.Recipients:
						recipientID = messagePart.PartID;
						break;
					case MessagePart.SendersHeader:
						sendersHeaderID = messagePart.PartID;
						break;
					case MessagePart.PublicConnector:
						publicConnectorID = messagePart.PartID;
						break;					
				}
			}

			// Common properties
			ItemPrimaryKey2 bodyTextID = null, transportHeadersID = null;
			DataType bodyTextType = DataType.PT_UNSPECIFIED, transportHeadersType = DataType.PT_UNSPECIFIED;
			ItemPrimaryKey2 rtfCompressedID = null;
			// The data type comes from the tag that was read. A body read as PR_BODY_W is linked
			// as Unicode, and one read in 8-bit form is linked as 8-bit. PR_RTF_COMPRESSED passes
			// no type.
			foreach(CommonProperty prop in _PreProcessedCommonProperties.Values)
			{
				switch(prop.Tag)
				{
					case PropTag.PR_BODY:
					case PropTag.PR_BODY_W:
						bodyTextID = prop.DataInstanceID;
						bodyTextType = ToolBox.IdentifyDataType(prop.Tag);
						break;
					case PropTag.PR_TRANSPORT_MESSAGE_HEADERS:
					case PropTag.PR_TRANSPORT_MESSAGE_HEADERS_W:
						transportHeadersID = prop.DataInstanceID;
						transportHeadersType = ToolBox.IdentifyDataType(prop.Tag);
						break;
					case PropTag.PR_RTF_COMPRESSED:
						rtfCompressedID = prop.DataInstanceID;
						break;
				}
			}
			
			btMessage.LinkMAPIComponents(messageID, searchKey, xmlHeaderID, publicConnectorID, recipientHeaderID, recipientID, sendersHeaderID, receiversHeaderID, attachmentHeaderID, attachmentID, bodyTextID, bodyTextType, transportHeadersID, transportHeadersType, rtfCompressedID);						
			FinalizeAttachments(messageID, btMessage, out messages, out attachments);
		}

		/// <summary>
		/// Sorts by DestNumber and finalizes each attachment, counting binary and OLE attachments.
		/// For an embedded message it links the stored nested message and merges in its message IDs
		/// and attachment count; the embedded attachment itself is not counted.
		/// </summary>
		internal void FinalizeAttachments(MessageEntryID messageID, BTMessage btMessage, out ArrayList messages, out int attachments)
		{			
			_PreProcessedAttachments.Sort();
			messages = new ArrayList();
			attachments = 0;

			foreach(Attachment obj in _PreProcessedAttachments)
			{
				// OLEAttachment must be tested before BinaryAttachment because it derives from it;
				// both branches end in FinalizeByValAttachment.
				if(obj is OLEAttachment)
				{
					attachments++;
					OLEAttachment oleAttach = (OLEAttachment)obj;
					FinalizeOLEAttachment(oleAttach, btMessage, messageID);
				}
				else if(obj is BinaryAttachment)
				{
					attachments++;
					BinaryAttachment byVal = (BinaryAttachment)obj;
					FinalizeByValAttachment(byVal, btMessage, messageID);
				}
				else if(obj is EmbeddedMessage)
				{	
					EmbeddedMessage embedded = (EmbeddedMessage)obj;
					// The attachment number is DestNumber widened to long, and the nested
					// message's own key is linked under it.
					btMessage.AddEmbedded(new AttachmentEntryID(new ItemPrimaryKey2((long)embedded.DestNumber), messageID.MesssageID, messageID.StoreID), embedded.EntryID.MesssageID, embedded.DisplayName, embedded.RenderingPosition);					
					messages.AddRange(embedded.Messages);
					attachments += embedded.Attachments;
				}
			}
		}

		/// <summary>
		/// The name falls back from the long file name to the short file name to the display name.
		/// Each step tries the Unicode tag before the 8-bit one, so the result is "" only if all
		/// six are missing.
		/// </summary>
		private void ParseBinaryAttachmentProperties(CSCAttachment sourceAttach, ref BinaryAttachment att, uint destNumber)
		{
			// Name
			att.DisplayName = (string)sourceAttach.GetTagValue(PropTag.PR_ATTACH_LONG_FILENAME_W, PropTag.PR_ATTACH_LONG_FILENAME_A, "");
			if(att.DisplayName=="")
				att.DisplayName = (string)sourceAttach.GetTagValue(PropTag.PR_ATTACH_FILENAME_W, PropTag.PR_ATTACH_FILENAME_A, "");
			if(att.DisplayName=="")
				att.DisplayName = (string)sourceAttach.GetTagValue(PropTag.PR_DISPLAY_NAME_W, PropTag.PR_DISPLAY_NAME_A, "");

			// Extension
			att.Extension = (string)sourceAttach.GetTagValue(PropTag.PR_ATTACH_EXTENSION_W, PropTag.PR_ATTACH_EXTENSION_A, "");
			
			// ATTACHMENT METHOD
			att.Method = (int)sourceAttach.GetTagValue(PropTag.PR_ATTACH_METHOD, 0);			

			// Mime tag
			att.MimeTag = (string)sourceAttach.GetTagValue(PropTag.PR_ATTACH_MIME_TAG_W, PropTag.PR_ATTACH_MIME_TAG_A, "");			

			// Content ID
			att.ContentID = (string)sourceAttach.GetTagValue(PropTag.PR_ATTACH_CONTENT_ID_W, PropTag.PR_ATTACH_CONTENT_ID_A, "");			

			// Content location
			att.ContentLocation = (string)sourceAttach.GetTagValue(PropTag.PR_ATTACH_CONTENT_LOCATION_W, PropTag.PR_ATTACH_CONTENT_LOCATION_A, "");			

			// Rendering Position
			att.RenderingPosition = (int)sourceAttach.GetTagValue(PropTag.PR_RENDERING_POSITION, -1);			

			// Dest Number
			att.DestNumber = destNumber;
		}

		private void FinalizeAttachmentStream(BinaryAttachment att, BTMessage btMessage, MessageEntryID messageID)
		{			
			using(BTAttachment btAttachment = new BTAttachment(btMessage))
			{				
				// DestNumber is turned back into a signed int for the key; the attachment's data
				// was already stored under AttachmentDataID.
				ItemPrimaryKey2 ipkAttachmentNumber = new ItemPrimaryKey2(ToolBox.UIntToint(att.DestNumber));
				btAttachment.Add(new AttachmentEntryID(ipkAttachmentNumber, messageID.MesssageID, messageID.StoreID), att.AttachmentDataID, att.DisplayName, att.Extension, ToolBox.IntToUint(att.Method), att.MimeTag, att.ContentID, att.ContentLocation, att.RenderingPosition, att.Flags);
			}
		}

		private void FinalizeOLEAttachment(OLEAttachment oleAttach, BTMessage btMessage, MessageEntryID messageID)
		{			
			FinalizeByValAttachment(oleAttach, btMessage, messageID);
		}

		private void FinalizeByValAttachment(BinaryAttachment att, BTMessage btMessage, MessageEntryID messageID)
		{			
			FinalizeAttachmentStream(att, btMessage, messageID);
		}
		
		/// <summary>
		/// Retrieves and prepares all common MAPI properties
		/// </summary>
		private void PreProcessCommonProperties()
		{			
			// Special handling for properties that can be supported in two different ways
			// and depend on the type of MAPI server we are dealing with
			// 1. Body			
			AddToPreProcessCommonProperties(this.PreProcessStreamedProperty(PropTag.PR_RTF_COMPRESSED, true));
			AddToPreProcessCommonProperties(this.PreProcessTextProperty(PropTag.PR_BODY_W, true));

			// 2. Transport headers
			AddToPreProcessCommonProperties(this.PreProcessTextProperty(PropTag.PR_TRANSPORT_MESSAGE_HEADERS_W, true));						
		}

		private void AddToPreProcessCommonProperties(CommonProperty prop)
		{
			if(prop!=null)
				_PreProcessedCommonProperties.Add(prop.Tag, prop);
		}
		
		/// <summary>
		/// Without Unicode support the tag is switched to PT_STRING8, giving the 8-bit form that
		/// FinalizeMessage matches in its PR_BODY and PR_TRANSPORT_MESSAGE_HEADERS cases.
		/// </summary>
		private CommonProperty PreProcessTextProperty(PropTag unicodeTag, bool applyChecksumToDest)
		{
			PropTag readTag = unicodeTag;
			if(!SupportsUnicode)
				readTag = ToolBox.ChangeType(unicodeTag, DataType.PT_STRING8);
			
			return PreProcessStreamedProperty(readTag, applyChecksumToDest);
		}
		
		/// <summary>
		/// Opens the property as an IStream and, if it has any bytes, stores its data and keeps its
		/// checksum. When requested, it writes the 16-byte checksum GUID into the same property of
		/// the XML copy. Every exception is swallowed: a stream of zero length or a failed open
		/// yields null. If only the XML write fails, the data is already stored and preProc is
		/// still returned.
		/// </summary>
		private CommonProperty PreProcessStreamedProperty(PropTag tag, bool applyChecksumToDest)
		{				
			CommonProperty preProc = null;
			
			try
			{
				using(IUnknown sourceObject = _MAPIMessage.OpenProperty(tag, Identifiers.IID_IStream, MAPIDEF.MAPI_NONE, false))
				{
					if(sourceObject!=null)
					{
						IStreamWrap sourceStream = (IStreamWrap)sourceObject;					
						if(sourceStream.Length>0)
						{							
							preProc = PreProcessStreamedData(sourceStream, tag);

							if(applyChecksumToDest)
							{								
								IIUnknown objDestination = null;
								SCODE hr = _MAPIDestination.OpenProperty(tag, Identifiers.IID_IStream, 0, MAPIDEF.MAPI_CREATE | MAPIDEF.MAPI_MODIFY, out objDestination);		

								if(hr==SCODE.S_OK)
								{
									Stream destStream = null;

									using(IIUnknown unk = objDestination)
									{
										// The destination may already be a managed Stream;
										// otherwise its COM pointer is wrapped as an IStreamWrap.
										if(objDestination.InterfaceType==InterfaceType.STREAM)
											destStream = (Stream)objDestination;
										else
											destStream = (IStreamWrap)objDestination.COMPointer;

										using(destStream)
										{																					
											destStream.Write(preProc.CheckSum.ToByteArray(), 0, preProc.CheckSum.ToByteArray().Length);
											destStream.Flush();
										}
									}
								}
								
								if(hr!=SCODE.S_OK)
									throw new Exception(hr.ToString());
							}
						}
					}
				}
			}			
			catch
			{}

			return preProc;			
		}
		
		private CommonProperty PreProcessStreamedData(Stream sourceStream, PropTag tag)
		{
			CommonProperty preProc = new CommonProperty();
			// The checksum and the data-tier write both read through the same 32 KB buffered
			// wrapper.
			BufferedStream sourceStreamBuffered = new BufferedStream(sourceStream, 32768); // 32K Buffer size
			preProc.CheckSum = ToolBox.GetChecksum(sourceStreamBuffered);
			preProc.Tag = tag;
			using(BTMessage btMessage = new BTMessage(true))			
				btMessage.AddData(sourceStreamBuffered, tag, preProc.CheckSum, 0, out preProc.DataInstanceID);
			
			return preProc;
		}

		/// <summary>
		/// Attachments whose PR_ATTACH_SIZE is under 10485760 bytes get an in-memory temporary
		/// file; larger or unknown sizes get a disk-backed one. Example: 5,000,000 gives memory,
		/// while 20,000,000 or a missing size (-1) gives disk.
		/// </summary>
		private BTTemporaryFile GetAppropriateTempFile(CSCAttachment att)
		{
			BTTemporaryFile retVal = null;

			// Size
			int iSize = (int)att.GetTagValue(PropTag.PR_ATTACH_SIZE, -1);
			if(iSize>-1)
			{
				if(iSize<10485760)
					retVal = new BTMemTemporaryFile();
				else
					retVal = new BTTemporaryFile();
			}
			else
				retVal = new BTTemporaryFile();

			return retVal;
		}
		
		
		/// <summary>
		/// Tries three ways to open the data in order: PR_ATTACH_DATA_OBJ as a docfile stream,
		/// PR_ATTACH_DATA_BIN as a docfile stream, and PR_ATTACH_DATA_OBJ as an IStorage. Failures
		/// of the first two are swallowed, while a failure of the third propagates. If nothing
		/// opens, no data is stored and only the name and metadata are parsed.
		/// </summary>
		private OLEAttachment PreProcessOLEAttachment(CSCAttachment attachment, uint destNumber)
		{
			OLEAttachment pp = new OLEAttachment();
			
			Guid ipp = Identifiers.IID_IStreamDocfile;
			PropTag ptPP = PropTag.PR_ATTACH_DATA_OBJ;
		
			// Microsoft OLE2 Compound Document
			IUnknown iUnk = null;
			try
			{
				iUnk = attachment.OpenProperty(ptPP, ipp, MAPIDEF.MAPI_NONE);			
			}
			catch
			{}
		
			if(iUnk==null)
			{
                ptPP = PropTag.PR_ATTACH_DATA_BIN;
				try
				{
					iUnk = attachment.OpenProperty(ptPP, Identifiers.IID_IStreamDocfile, MAPIDEF.MAPI_NONE);
				}
				catch
				{}
			}
		
			if(iUnk==null)
			{
				// Structured storage
				ptPP = PropTag.PR_ATTACH_DATA_OBJ;
				ipp = Identifiers.IID_IStorage;
				try
				{
					iUnk = attachment.OpenProperty(ptPP, ipp, MAPIDEF.MAPI_NONE);
				}
				catch
				{
					throw;
				}
			}		

			if(iUnk!=null)
			{
				pp.IID = ipp;
				pp.Tag = ptPP;
				
				using(iUnk)
				{
				// Create a temporary file
				pp.TempFile = new TempFile();
				// Storage is saved to the temporary file before its checksum is taken. A stream is
				// checksummed first and then copied into the file.
				if(ipp.Equals(Identifiers.IID_IStorage))
				{
						IStorageWrap iStorage = (IStorageWrap)iUnk;
						StorageRoot stgRoot = new StorageRoot(iStorage.COMInterface);
						stgRoot.SaveToFile(pp.TempFile.Path);
						pp.TempFile.Open();
                        pp.CheckSum = ToolBox.GetChecksum(pp.TempFile);
				}
				else if(ipp.Equals(Identifiers.IID_IStreamDocfile))
				{
						IStreamWrap iStream = (IStreamWrap)iUnk;					
                        pp.CheckSum = ToolBox.GetChecksum(iStream);
						pp.TempFile.Open(FileAccess.ReadWrite);
						ToolBox.CopyStream(iStream, pp.TempFile);
				}
			
						// Insert data
				BTAttachment btAtt = new BTAttachment();
				try
				{
                    // Rewinds the file, because computing the checksum or copying the data has
                    // moved its position.
                    pp.TempFile.Position = 0;
                    btAtt.AddData(pp.CheckSum, pp.TempFile, "", out pp.AttachmentDataID);
					btAtt.Commit();
				}
				finally
				{
					btAtt.Dispose();
				}									
				}
			}
			
			// Store at least the name of the attachment
			BinaryAttachment binaryAttachment = pp;
            ParseBinaryAttachmentProperties(attachment, ref binaryAttachment, destNumber);
			return pp;
		}

		/// <summary>
		/// Opens the attachment as an IMessage and runs a nested MessageProcess on it with embedded
		/// set. Its constructor does all pre-processing, and FinalizeMessage then runs in a
		/// BTMessage committed here. On failure the nested CleanUp removes that message's own
		/// embedded messages before the exception is rethrown.
		/// </summary>
		private EmbeddedMessage ProcessEmbeddedAttachment(CSCAttachment attachment, uint destNumber)
		{
			EmbeddedMessage embeddedMessage = new EmbeddedMessage();
			embeddedMessage.DestNumber = destNumber;
			embeddedMessage.DisplayName = (string)attachment.GetTagValue(PropTag.PR_DISPLAY_NAME_W, PropTag.PR_DISPLAY_NAME_A, "");
			embeddedMessage.RenderingPosition = (int)attachment.GetTagValue(PropTag.PR_RENDERING_POSITION, -1);			

			using(IUnknown iUnk = attachment.OpenProperty(PropTag.PR_ATTACH_DATA_OBJ, Identifiers.IID_IMessage, MAPIDEF.MAPI_NONE))
			{
				using(CSCMessage mapiMessage = (CSCMessage)iUnk)
				{
					using(BTMessage btMessage = new BTMessage())
					{
						using(MessageProcess msg = new MessageProcess(_StoreID, _FolderID, mapiMessage, _Journaled, true))
						{
							try
							{
								embeddedMessage.EntryID = msg.FinalizeMessage(btMessage, out embeddedMessage.Messages, out embeddedMessage.Attachments);
								btMessage.Commit();
							}
							catch
							{
								// Remove all messages
								msg.CleanUp();
								throw;
							}
						}
					}
				}
			}
			
			return embeddedMessage;
		}
		/* End */

		/* Dispose Pattern */		
		public virtual void Dispose()
		{
			foreach(Attachment att in _PreProcessedAttachments)			
				att.Dispose();
				
			if(_MAPIDestination!=null)
			{	
				_MAPIDestination.Dispose();
				_MAPIDestination=null;
			}		

			_PreProcessedCommonProperties.Clear();
			_PreProcessedAttachments.Clear();
			_PreProcessedRecipients.Clear();
			_PreProcessedSenders.Clear();
			_PreProcessedReceivers.Clear();			
			_MAPIMessage = null;				
			_StoreID = null;			
			_FolderID = null;
		}
		/* End */
	}
}
