using System;
using System.Data;

using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.FileFormats;
using Vision.Common.Identifiers;

using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Stores;

using MAPIXMLWrapper = Vision.MAPI.XML.XMLMessage;
using Vision.Tiers.Business;
using Vision.MAPI.Wrap;
using Vision.MAPI.Wrap.Common;

namespace Vision.Tiers.Presentation.Attachments
{
	/// <summary>
	/// This class implemenets a key value container that holds attachment information.
	/// It is used to match inline content: Content-ID/Content-Location MIME headers
	/// with message attachmet ID
	/// </summary>
	internal class PTAttachmentHTMLMarker:IComparable
	{
		private AttachmentShortTermIdentifier _ID;
		/// <summary>
		/// Each instance gets a new random marker in the form "#" + 32 hex digits + "#", which
		/// keeps it unique inside message HTML.
		/// </summary>
		private string _Marker = string.Format("#{0}#",Guid.NewGuid().ToString("N"));
		private int _Number;
		private int _RenderingPosition;
		private byte[] _RenderingImage;
		private ATTACH _Method;
		/// <summary>
		/// A unique string representation that the Attachment was created using
		/// <para>This is usefull when replacing attachments with content i.e ahead of the message HTML,
		/// </para>
		/// </summary>
		public string Marker
		{
			get{ return _Marker;}
		}
		internal string ContentID
		{
			get{ return _ContentID;}
		}
		internal string ContentLocation
		{
			get{return _ContentLocation;}
		}
		internal string DisplayName
		{
			get{return _DisplayName;}
		}
		internal AttachmentShortTermIdentifier ID
		{
			get{return _ID;}
		}
		internal int RenderingPosition
		{
			get{return _RenderingPosition;}
		}
		internal int Number
		{
			get{return _Number;}
		}
		internal ATTACH Method
		{
			get{return _Method;}
		}
		internal byte[] RenderingImage
		{
			get{return _RenderingImage;}
		}				
		private string _ContentID = "";
		private string _ContentLocation = "";
		private string _DisplayName = "";
		/// <summary>
		/// Creates a new PTAttachmentHTMLMarker represnting a MAPI <see cref="Attachment"/> situated in the message
		/// <par>
		/// The values should be extracted from the attachment table,
		/// if not known then null or 0 should be specified when possible
		/// </par>
		/// </summary>
		/// <param name="contentLocation"><see cref="Vision.Tiers.Presentation.Attachments.PTAttachmentHTMLMarker.ContentLocation"/></param>
		/// <param name="contentID"><see cref="Vision.Tiers.Presentation.Attachments.PTAttachmentHTMLMarker.ContentID"/></param>
		/// <param name="displayName"><see cref="Vision.Tiers.Presentation.Attachments.PTAttachmentHTMLMarker.DisplayName"/></param>
		/// <param name="number"><see cref="Vision.Tiers.Presentation.Attachments.PTAttachmentHTMLMarker.Number"/></param>
		/// <param name="method"><see cref="Vision.Tiers.Presentation.Attachments.PTAttachmentHTMLMarker.Method"/></param>
		/// <param name="renderingImage"><see cref="Vision.Tiers.Presentation.Attachments.PTAttachmentHTMLMarker.RenderingImage"/></param>
		/// <param name="renderingPosition"><see cref="Vision.Tiers.Presentation.Attachments.PTAttachmentHTMLMarker.RenderingPosition"/></param>
		/// <param name="id"><see cref="Vision.Tiers.Presentation.Attachments.PTAttachmentHTMLMarker.ID"/></param>
		public PTAttachmentHTMLMarker(int number,int renderingPosition, string contentLocation, string contentID, string displayName, 
			ATTACH method, byte[] renderingImage, AttachmentShortTermIdentifier id)
		{
			this._Number = number;			
			this._RenderingPosition = renderingPosition;
			this._ID = id;
			this._ContentLocation = contentLocation;
			this._ContentID = contentID;
			this._DisplayName = displayName;
			this._Method = method;
			this._RenderingImage = renderingImage;
		}

		#region Data retrivial methods

		/// <summary>
		/// Gets the message id of this attachment - if the attachment is a MAPI message
		/// </summary>
		/// <returns><c>null</c> if this attachment is not a MAPI message</returns>
		public MessageShortTermIdentifier GetEmbeddedMessageID()
		{
			MessageShortTermIdentifier result = null;
			// Only embedded-message attachments are looked up; all other methods return null.
			if(Method == ATTACH.ATTACH_EMBEDDED_MSG)
			{
				ItemPrimaryKey2 storeID;
				// The short-term id holds the store Guid, but the business tier needs the numeric
				// store id.
				storeID = PTStore.TranslateGuidKeyToIdentifier(ID.StoreKey);

				// No values item is null
				using(BTMessage service = new BTMessage(true))
				{
					AttachmentEntryID aeid = new AttachmentEntryID(ID.AttachmentID,ID.MessageID,storeID);
					DataTable values = service.GetEmbeddedMessageIdentifier(aeid);
					// Null is returned when no embedded message row exists.
					if(values.Rows.Count > 0)
					{					
						result = MessageShortTermIdentifier.Construct(Convert.ToInt64(values.Rows[0]["EmbeddedMessageID"]),ID.StoreKey);
					}
				}
			}

			return result;
		}
		#endregion

		#region Interface IComparable
		public int CompareTo(object obj)
		{
			// Any non-marker counts as smaller, so markers sort after it.
			if(obj is PTAttachmentHTMLMarker == false)
			{
				return 1;
			}

			// Ordered by rendering position, with -1 for an unknown position, so sorting puts
			// markers in the order they are rendered.
			return _RenderingPosition.CompareTo(((PTAttachmentHTMLMarker)obj).RenderingPosition);
		}
		#endregion

	}
}
