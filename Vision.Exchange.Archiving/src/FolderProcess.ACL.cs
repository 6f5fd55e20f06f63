using System;
using System.IO;
using System.Text;
using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.IID;
using Vision.MAPI.CSharp.Client;
using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.Wrap.Client;
using Vision.MAPI.Wrap.Common;

namespace Vision.Exchange.Archiving
{
	public partial class FolderProcess
	{
		/// <summary>
		/// PR_ACL_TABLE, opened as an IExchangeModifyTable.
		/// </summary>
		private const PropTag PR_ACL_TABLE = (PropTag)0x3FE0000D;

		/// <summary>
		/// The folder's permissions: an "acl" element with one "row" per entry of its ACL table, as
		/// UTF-8. Null when the store keeps no ACL table for the folder.
		/// </summary>
		private static byte[] GetFolderACL(CSCFolder folder)
		{
			using(IUnknown unk = folder.OpenProperty(PR_ACL_TABLE, Identifiers.IID_IExchangeModifyTable, MAPIDEF.MAPI_NONE, false))
			{
				if(unk == null)
					return null;

				IIMAPITable table;
				using(IIExchangeModifyTable modifyTable = (CCExchangeModifyTable)((CSCUnknown)unk).COMObject.COMPointer)
				{
					if(modifyTable.GetTable(0, out table) != SCODE.S_OK)
						return null;
				}

				using(table)
				using(MemoryStream stream = new MemoryStream())
				{
					using(System.Xml.XmlTextWriter writer = new System.Xml.XmlTextWriter(stream, Encoding.UTF8))
					{
						writer.WriteStartElement("acl");

						SSRowSet rows;
						while(table.QueryRows(50, TBL.NONE, out rows) == SCODE.S_OK && rows.cRows > 0)
						{
							foreach(SSRow row in rows.aRow)
								GetFolderACL(writer, row);
						}

						writer.WriteEndElement();
					}
					return stream.ToArray();
				}
			}
		}
	}
}
