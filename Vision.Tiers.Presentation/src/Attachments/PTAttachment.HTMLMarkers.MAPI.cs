/*
 * Builds a list of attachment markers from a MAPI message's attachment table, one marker per table
 * row. The constructor works only when the parent reports attachments and has a raw attachment
 * part. It assembles that part into an XML MAPI wrapper, reads its attachment table, and limits
 * the table to seven columns. Each row then becomes a PTAttachmentHTMLMarker whose identifier ties
 * the attachment number to the parent message and store. GetVal swaps in defaults for properties
 * the row cannot supply. If any step finds nothing or returns a code other than S_OK, the list
 * stays empty.
 */
using System;
using System.Collections.Generic;

using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.FileFormats;
using Vision.Common.Identifiers;
using Vision.Common.Storage;
using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.Messages;

using MAPIXMLWrapper = Vision.MAPI.XML.XMLMessage;
using Mapi = Vision.MAPI.Wrap.Common;
using Vision.Tiers.Business;
using Vision.MAPI.Wrap;
using Vision.MAPI.Wrap.Common;

namespace Vision.Tiers.Presentation.Attachments
{
	/// <summary>
	/// This class is an collection of markers contained in a message
	/// </summary>
	internal class PTMAPIAttachmentHTMLMarkerCollection:List<PTAttachmentHTMLMarker>
    {
		#region Constructors
		/// <summary>
		/// Creates a new instance of this class
		/// </summary>
		internal PTMAPIAttachmentHTMLMarkerCollection(PTMAPIMessage parent)
		{
			if(parent.HasAttachments)
			{
				PTMessagePart attachPart = parent.MAPIMessageComponents.GetRawMessagePart(MessagePart.Attachment);

				if(attachPart != null)
				{
					// The wrapper is disposed at the end of this block, so every row is read and
					// turned into a marker before it closes.
					using(MAPIXMLWrapper wrapper = PTMAPIMessage.AssempleXMLMAPIParts(attachPart))
					{
						IIMAPITable table = null;
						Vision.Common.Enums.SCODE code = wrapper.GetAttachmentTable(Vision.Common.Const.MAPI_UNICODE, out table);				
						if(code == Vision.Common.Enums.SCODE.S_OK)
						{                   
		
							// The order of these columns sets the lpProps indexes 0 to 6 used
							// below, so reordering them would feed the wrong values into the
							// marker's casts.
							Vision.Common.Enums.PropTag[] columns = new Vision.Common.Enums.PropTag[7];
							columns[0] = (PropTag)PropertyID.PR_ATTACH_NUM;	
							columns[1] = (PropTag)PropertyID.PR_RENDERING_POSITION;	
							columns[2] = (PropTag)PropertyID.PR_ATTACH_CONTENT_LOCATION;	
							columns[3] = (PropTag)PropertyID.PR_ATTACH_CONTENT_ID;	
							columns[4] = (PropTag)PropertyID.PR_DISPLAY_NAME;	
							columns[5] = (PropTag)PropertyID.PR_ATTACH_METHOD;	
							columns[6] = (PropTag)PropertyID.PR_RENDERING;	
			
							table.SetColumns(new Mapi.SSPropTagArray(columns),0);

							// Read the rows
							PTMAPITableEnumerator rows = new PTMAPITableEnumerator(table);
							foreach(SSRow row in rows)
							{							
								// Column 0 is cast directly, without GetVal, so a row whose
								// attachment number is in error will fail here.
								int  number = (int)row.lpProps[0].TagValue;
								AttachmentShortTermIdentifier id = AttachmentShortTermIdentifier.Construct ( number,
									Convert.ToInt64(parent.Identifier.Identifier),parent.StoreKey);
								// Defaults used when a property is in error: rendering position
								// -1, empty strings for location, content id and name, method 0,
								// and an empty byte array for the rendering image.
								PTAttachmentHTMLMarker marker = new PTAttachmentHTMLMarker(number,(int)GetVal(row.lpProps[1],-1),(string)GetVal(row.lpProps[2],""),
									(string)GetVal(row.lpProps[3],""),(string)GetVal(row.lpProps[4],""),(ATTACH)(int)GetVal(row.lpProps[5],0),(byte[])GetVal(row.lpProps[6],new byte[0]),id);
								this.Add(marker);
							}
						}
					}    
				}
			}
		}

		private object GetVal(Vision.MAPI.Wrap.Common.SSPropValue val, object defaultVal)
		{
			// A property whose tag is identified as DataType.Error has no usable value in that
			// row, so the caller's default is returned instead of TagValue.
			if(ToolBox.IdentifyDataType(val.ulPropTag) != DataType.Error)
			{
				return val.TagValue;
			}
			else
			{
				return defaultVal;
			}
		}
		#endregion
	}
}
