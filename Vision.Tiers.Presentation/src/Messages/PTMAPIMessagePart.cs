/*
 * Builds one section of a stored MAPI message from a data row and reads what that section holds,
 * so callers can look values up later. The constructor wraps the row as a PTMessagePart, assembles
 * it into an XML-backed MAPI message, and then takes one of two paths by section type. Attachments
 * fill Rows with one PTMAPIRow per attachment-table row, together with the names of its named
 * properties. The other typed sections read their property list and values into a hashtable keyed
 * by tag, which both GetValue overloads read. All reads happen inside the constructor, while the
 * assembled message is open.
 */
using System;
using System.Collections.Generic;
using Vision.Common.Storage;
using Vision.MAPI.XML;
using Vision.Common.ItemTraits;
using Vision.Common.Enums;
using Vision.Common;
using Vision.Common.Interfaces;
using Vision.MAPI.Wrap.Common;
using System.Collections;
namespace Vision.Tiers.Presentation.Messages
{
	public class PTMAPIMessagePart
	{
		private PTMAPIMessage _Parent;
		private MessagePart _Type;
		/// <summary>
		/// Filled only for the PropertyAttachments type; every other type leaves it empty.
		/// </summary>
		internal List<PTMAPIRow> Rows
		{
			get
			{
				return this._Rows;
			}
		}
		public MessagePart Type
		{
			get
			{
				return this._Type;
			}
		}
		private List<PTMAPIRow> _Rows = new List<PTMAPIRow>();
		/// <summary>
		/// Maps each PropTag to the TagValue read for it. It is filled once in the constructor and
		/// only read afterwards.
		/// </summary>
		private Hashtable _Cache = new Hashtable();
		public PTMAPIMessagePart(PTMAPIMessage parent, MessagePart type, System.Data.DataRow row)
		{
			this._Parent = parent;
			this._Type = type;
			List<PTMessagePart> messageParts = new List<PTMessagePart>();
			messageParts.Add(new PTMessagePart(row));
			// For attachments, the parent's raw attachment-data part is assembled together with
			// this row's part when the parent holds one. Otherwise only the row's part is
			// assembled.
			if (type == MessagePart.PropertyAttachments)
			{
				PTMessagePart dataPart = parent.MAPIMessageComponents.GetRawMessagePart(MessagePart.PropertyAttachmentData);
				if (dataPart != null)
				{
					messageParts.Add(dataPart);
				}
			}
			// Only Rows and _Cache outlive this block. The assembled message is disposed at its
			// end, so every read of it must stay inside.
			using (XMLMessage mapiParts = PTMAPIMessage.AssempleXMLMAPIParts((PTMessagePart[])messageParts.ToArray()))
			{
				// This list stays empty for PropertyAttachments and PropertyRawAttachments, so the
				// second switch fetches nothing for them and the cache stays empty.
				PropTag[] propTags = new PropTag[]{ };
				switch (type)
				{
					case MessagePart.PropertyAttachments:
					{
						PTMessagePart attachmentData = parent.MAPIMessageComponents.GetRawMessagePart(MessagePart.PropertyAttachmentData);
						uint rowCount = 0;
						// If GetRowCount or QueryRows does not return S_OK, Rows stays empty and
						// no exception is raised.
						SCODE res = mapiParts.Attachments.GetRowCount(0, out rowCount);
						if (res == SCODE.S_OK)
						{
							SSRowSet rowSet = null;
							// The MAPI NOADVANCE flag reads every counted row without moving the
							// table cursor.
							res = mapiParts.Attachments.QueryRows(Convert.ToInt32(rowCount), TBL.NOADVANCE, out rowSet);
							if (res == SCODE.S_OK)
							{
								foreach (SSRow attachmentRow in rowSet.aRow)
								{
									List<PropTag> namedProps = new List<PropTag>();
									Dictionary<PropTag, MMAPINAMEID> names = new Dictionary<PropTag, MMAPINAMEID>();
									foreach (SSPropValue val in attachmentRow.lpProps)
									{
										// The upper 16 bits of a tag are the MAPI property ID, and
										// IDs from 0x8000 up are named properties. For example,
										// tag 0x8005001F has ID 0x8005, which is 32773, so it is
										// collected.
										if (((uint)val.ulPropTag >> 16) >= 32768)
										{
											namedProps.Add(val.ulPropTag);
										}
									}
									if (namedProps.Count > 0)
									{
										MMAPINAMEID[] namededIDs = null;
										SSPropTagArray tagArray = new SSPropTagArray(namedProps.ToArray());
										res = mapiParts.GetNamesFromIDs(ref tagArray, Guid.Empty, 0, out namededIDs);
										// Names are mapped only when one name comes back for each
										// tag. Otherwise the row is still added, but with an empty
										// name map.
										if (namededIDs != null && namededIDs.Length == tagArray.cValues)
										{
											int i;
											for (i = 0; (long)i < (long)tagArray.cValues; i++)
											{
												names.Add(tagArray.aulPropTag[i], namededIDs[i]);
											}
										}
									}
									this._Rows.Add(new PTMAPIRow(attachmentRow, names));
								}
							}
						}
					}
					break;
					case MessagePart.PropertyNonAttachments:
					{
						propTags = mapiParts.GetPropList(MAPIDEF.MAPI_UNICODE);
					}
					break;
					case MessagePart.PropertyNamedTags:
					{
						propTags = mapiParts.NamedProperties.GetPropList(MAPIDEF.MAPI_UNICODE);
					}
					break;
					case MessagePart.PropertyToRecipients:
					{
						propTags = mapiParts.Receivers.GetPropList(MAPIDEF.MAPI_UNICODE);
					}
					break;
					case MessagePart.PropertySenders:
					{
						propTags = mapiParts.Senders.GetPropList(MAPIDEF.MAPI_UNICODE);
					}
					break;
					case MessagePart.PropertyRawAttachments:
					{
					}
					break;
				}
				{
					SSPropValue[] values = null;
					{
						SSPropTagArray propArray = new SSPropTagArray(propTags);
						{
							switch (type)
							{
								case MessagePart.PropertyNonAttachments:
								{
									mapiParts.GetProps(propArray, MAPIDEF.MAPI_UNICODE, out values);
								}
								break;
								case MessagePart.PropertyNamedTags:
								{
									mapiParts.NamedProperties.GetProps(propArray, MAPIDEF.MAPI_UNICODE, out values);
								}
								break;
								case MessagePart.PropertyToRecipients:
								{
									mapiParts.Receivers.GetProps(propArray, MAPIDEF.MAPI_UNICODE, out values);
								}
								break;
								case MessagePart.PropertySenders:
								{
									mapiParts.Senders.GetProps(propArray, MAPIDEF.MAPI_UNICODE, out values);
								}
								break;
								case MessagePart.PropertyRawAttachments:
								{
								}
								break;
							}
							if (values != null)
							{
								foreach (SSPropValue val in values)
								{
									// If a tag appears twice, the later value replaces the earlier
									// one.
									this._Cache[val.ulPropTag] = val.TagValue;
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Tries primary first, then secondary, then the default. A null entry counts as missing.
		/// Example: if primary is absent and secondary holds "x", the method returns "x".
		/// </summary>
		internal object GetValue(PropTag primary, PropTag secondary, object defaultVal)
		{
			object ret = defaultVal;
			if (this._Cache[primary] != null)
			{
				ret = this._Cache[primary];
			}
			else
			{
				if (this._Cache[secondary] != null)
				{
					ret = this._Cache[secondary];
				}
			}
			return ret;
		}
		internal object GetValue(PropTag tag, object defaultVal)
		{
			object ret = defaultVal;
			if (this._Cache[tag] != null)
			{
				ret = this._Cache[tag];
			}
			return ret;
		}
	}
}
