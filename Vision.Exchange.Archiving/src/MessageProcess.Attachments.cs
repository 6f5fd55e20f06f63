using System;
using System.IO;
using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.IID;
using Vision.Common.IO;
using Vision.MAPI.CSharp.Client.Collections;
using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.XML;
using Vision.Tiers.Business;

namespace Vision.Exchange.Archiving
{
	public partial class MessageProcess
	{
		/// <summary>
		/// Copies each attachment's properties, without its data, to a new attachment of the XML
		/// message, whose number becomes the attachment's number in the archive. The data is stored
		/// by itself (once per checksum); embedded messages are committed in transactions of their own.
		/// </summary>
		private void PreProcessAttachments()
		{
			PropTag[] propTagExclude = new PropTag[]{PropTag.PR_ATTACH_DATA_BIN, PropTag.PR_ATTACH_DATA_OBJ};

			using(CSCAttachmentCollection attachments = _MAPIMessage.Attachments(0))
			{
				foreach(CSCAttachment row in attachments)
				{
					using(CSCAttachment attachment = attachments.Open(ToolBox.IntToUint((int)row.GetTagValue(PropTag.PR_ATTACH_NUM, 0))))
					{
						uint destNumber;
						IIAttach destination;
						_MAPIDestination.CreateAttach(Guid.Empty, 0, out destNumber, out destination);
						CopyData((IIMAPIProp)attachment.COMObject, (XMLProperties)destination, propTagExclude);

						switch((ATTACH)ToolBox.IntToUint((int)attachment.GetTagValue(PropTag.PR_ATTACH_METHOD, 0)))
						{
							case ATTACH.ATTACH_EMBEDDED_MSG:
								_PreProcessedAttachments.Add(ProcessEmbeddedAttachment(attachment, destNumber));
								break;
							case ATTACH.OLE:
								_PreProcessedAttachments.Add(PreProcessOLEAttachment(attachment, destNumber));
								break;
							default:
								_PreProcessedAttachments.Add(PreProcessByValAttachment(attachment, destNumber));
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// PR_ATTACH_DATA_BIN goes through a temporary file, where it is checksummed, into the archive.
		/// An attachment without data (a reference) keeps only its properties.
		/// </summary>
		private BinaryAttachment PreProcessByValAttachment(CSCAttachment attachment, uint destNumber)
		{
			BinaryAttachment att = new BinaryAttachment();

			using(IUnknown iUnk = attachment.OpenProperty(PropTag.PR_ATTACH_DATA_BIN, Identifiers.IID_IStream, MAPIDEF.MAPI_NONE, false))
			{
				if(iUnk!=null)
				{
					using(BTTemporaryFile tempFile = GetAppropriateTempFile(attachment))
					{
						tempFile.Open(FileAccess.ReadWrite);
						ToolBox.CopyStream((IStreamWrap)iUnk, tempFile);
						tempFile.Position = 0;
						att.CheckSum = ToolBox.GetChecksum(tempFile);

						using(BTAttachment btAtt = new BTAttachment())
						{
							btAtt.AddData(att.CheckSum, tempFile, "", out att.AttachmentDataID);
							btAtt.Commit();
						}
					}
				}
			}

			ParseBinaryAttachmentProperties(attachment, ref att, destNumber);
			return att;
		}
	}
}
