/*
 * Stores and reloads per-folder synchronisation state through BTFolder, keyed by folder source key
 * and store ID. That state is a last-processed timestamp plus two opaque state blobs, one for
 * hierarchy and one for content. The load methods create a memory-backed COM stream, copy any
 * stored bytes into it, and hand it back as an IStream. The save methods copy a caller's IStream
 * back into storage, but only when a row with a state pointer already exists. AddFolder records a
 * folder's identity, name, class and ACL under a process-wide lock, and the private GetFolderACL
 * overload serialises one property row to XML.
 */
using System;
using System.Data;
using System.Text;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Vision.Common;
using Vision.Common.Enums;
using Vision.Common.COM;
using Vision.Common.IO;
using Vision.Common.Storage;

using Vision.MAPI.CSharp;
using Vision.MAPI.CSharp.Client;
using Vision.MAPI.CSharp.Client.Items;
using Vision.MAPI.CSharp.Client.Components;
using Vision.MAPI.Wrap.Common;

using Vision.Tiers.Business;
using Vision.Tiers.Business.IO;
using Vision.Tiers.Business.Search;
using Vision.Tiers.Data;
using Vision.Tiers.Data.Collections;


namespace Vision.Exchange.Archiving
{
	/// <summary>
	/// Summary description for FolderProcess.
	/// </summary>
	public partial class FolderProcess
	{
		/// <summary>
		/// Static, so every AddFolder call in the process waits on the same lock and only one
		/// folder insert and commit runs at a time.
		/// </summary>
		static readonly object _FolderAddLockCheck = new object();

		MAPI.CSharp.Client.Items.CSCFolder		_Folder;
		Common.ItemPrimaryKey2					_StoreID;
		Common.ItemPrimaryKey2					_ParentFolderID;


		/// <summary>
		/// The constructor only keeps the references; it reads nothing from the folder.
		/// </summary>
		internal FolderProcess(Vision.MAPI.CSharp.Client.Items.CSCFolder folder, Common.ItemPrimaryKey2 storeID, Common.ItemPrimaryKey2 parentFolderID)
		{
			this._Folder = folder;
			this._StoreID = storeID;
			this._ParentFolderID = parentFolderID;
		}

		/// <summary>
		/// LastProcessed is converted to local time. A missing row or a NULL value leaves MinValue,
		/// which the floor below then raises.
		/// </summary>
		public static DateTime GetDateTimeSyncState(byte[] folderSourceKey, Common.ItemPrimaryKey2 storeID)
		{
			DateTime dateTime = System.DateTime.MinValue;

			using(BTFolder folder = new BTFolder(true))
			{
				DataRow row = folder.GetExchangeFolderDateTimeSyncState(folderSourceKey, storeID);

				if(row != null)
				{
					dateTime = ((row["LastProcessed"] != DBNull.Value) ? ((DateTime)row["LastProcessed"]).ToLocalTime() : System.DateTime.MinValue);
				}
			}

			// Any date earlier than 31 Dec 1799 is clamped to that date. For example, when no row
			// exists, MinValue becomes 1799-12-31, so callers never receive anything earlier.
			if(dateTime < new DateTime(1799, 12, 31))
			{
				dateTime = new DateTime(1799, 12, 31);
			}


			return dateTime;
		}
		/// <summary>
		/// The date is stored as passed, with no time-zone conversion, and committed within the
		/// same BTFolder scope.
		/// </summary>
		public static void SetDateTimeSyncState(byte[] folderSourceKey, Common.ItemPrimaryKey2 storeID, System.DateTime date)
		{
			using(BTFolder folder = new BTFolder())
			{
				folder.SetExchangeFolderDateTimeSyncState(folderSourceKey, storeID, date);
				folder.Commit();
			}
		}

		/// <summary>
		/// Returns the sync-state row, or null. The BTFolder is disposed before the row is
		/// returned.
		/// </summary>
		private static DataRow GetSyncState(byte[] folderSourceKey, Common.ItemPrimaryKey2 storeID)
		{
			DataRow row = null;

			using(BTFolder folder = new BTFolder(true))
			{
				row = folder.GetExchangeFolderSyncState(folderSourceKey, storeID);
			}

			return row;
		}
		/// <summary>
		/// Always returns a stream. The stream is empty when there is no row or the
		/// HierachyStatePointer column is NULL.
		/// </summary>
		public static IStream LoadHierachyConfigState(byte[] folderSourceKey, Common.ItemPrimaryKey2 storeID)
		{
			IStream				stream = null;
			IntPtr				memoryStreamPtr = System.IntPtr.Zero;

			// The true argument asks for the HGlobal memory to be freed when the last reference to
			// the stream is released.
			int					retVal = OLE.CreateStreamOnHGlobal(System.IntPtr.Zero, true, out memoryStreamPtr);

			if(retVal == Constants.S_OK)
			{
				DataRow row = GetSyncState(folderSourceKey, storeID);

				if(row != null && row["HierachyStatePointer"] != DBNull.Value)
				{
					Int64 length = 0;

					// A NULL length is passed to BTStream as 0.
					if(row["HierachyStateLength"] != DBNull.Value)
					{
						length = Convert.ToInt64(row["HierachyStateLength"]);
					}

					Vision.Tiers.Business.IO.BTStream originalStream = new Vision.Tiers.Business.IO.BTStream((byte[])row["HierachyStatePointer"], row["DataTableName"].ToString(), row["HierachyStateColumnName"].ToString(), length);

					using(IStreamWrap newStream = ((IStreamWrap)memoryStreamPtr))
					{
						// Stored bytes are copied from the database-backed stream into the new
						// memory stream.
						ToolBox.CopyStream(originalStream, newStream);
					}
				}
				
				// GetObjectForIUnknown gives the runtime wrapper its own reference. Releasing the
				// pointer from CreateStreamOnHGlobal therefore leaves that wrapper as the owner.
				stream = (IStream)Marshal.GetObjectForIUnknown(memoryStreamPtr);
				Marshal.Release(memoryStreamPtr);
			}
			else
			{
				// A failing HRESULT is surfaced as a Win32Exception carrying that code.
				throw new System.ComponentModel.Win32Exception(retVal);
			}
			return stream;
		}
		/// <summary>
		/// Uses the same creation and reference hand-off as the load methods, but returns a fresh
		/// stream with no data copied in.
		/// </summary>
		internal static IStream EmptyStream()
		{
			IStream				stream = null;
			IntPtr				memoryStreamPtr = System.IntPtr.Zero;

			int					retVal = OLE.CreateStreamOnHGlobal(System.IntPtr.Zero, true, out memoryStreamPtr);

			if(retVal == Constants.S_OK)
			{
				stream = (IStream)Marshal.GetObjectForIUnknown(memoryStreamPtr);
				Marshal.Release(memoryStreamPtr);
			}
			else
			{
				throw new System.ComponentModel.Win32Exception(retVal);
			}
			return stream;
		}
		/// <summary>
		/// Mirrors LoadHierachyConfigState, but reads the ContentStatePointer, ContentStateLength
		/// and ContentStateColumnName columns.
		/// </summary>
		internal static IStream LoadContentConfigState(byte[] folderSourceKey, Common.ItemPrimaryKey2 storeID)
		{
			IStream				stream = null;
			IntPtr				memoryStreamPtr = System.IntPtr.Zero;

			int					retVal = OLE.CreateStreamOnHGlobal(System.IntPtr.Zero, true, out memoryStreamPtr);

			if(retVal == Constants.S_OK)
			{
				DataRow row = GetSyncState(folderSourceKey, storeID);

				if(row != null && row["ContentStatePointer"] != DBNull.Value)
				{
					Int64 length = 0;
					
					if(row["ContentStateLength"] != DBNull.Value)
					{
						length = Convert.ToInt64(row["ContentStateLength"]);
					}

					Vision.Tiers.Business.IO.BTStream originalStream = new Vision.Tiers.Business.IO.BTStream((byte[])row["ContentStatePointer"], row["DataTableName"].ToString(), row["ContentStateColumnName"].ToString(), length);

					using(IStreamWrap newStream = ((IStreamWrap)memoryStreamPtr))
					{
						ToolBox.CopyStream(originalStream, newStream);
					}
				}
				
				stream = (IStream)Marshal.GetObjectForIUnknown(memoryStreamPtr);
				Marshal.Release(memoryStreamPtr);
			}
			else
			{
				throw new System.ComponentModel.Win32Exception(retVal);
			}
			return stream;
		}
		/// <summary>
		/// Nothing is written unless an existing row already has a ContentStatePointer. Commit
		/// still runs either way.
		/// </summary>
		internal static void SaveContentConfigState(IStream stream, byte[] folderSourceKey, Common.ItemPrimaryKey2 storeID)
		{
			using(BTFolder folder = new BTFolder())
			{
				DataRow row = GetSyncState(folderSourceKey, storeID);

				if(row != null && row["ContentStatePointer"] != DBNull.Value)
				{
					// The existing state is emptied before copying. Here false is passed, while
					// SaveHierachyConfigState passes true for the hierarchy blob.
					folder.EmptyExchangeFolderSyncState(folderSourceKey, storeID, false);

					// This BTStream receives the open BTFolder and length 0, so the write goes
					// through the same object whose Commit follows.
					Vision.Tiers.Business.IO.BTStream originalStream = new Vision.Tiers.Business.IO.BTStream((byte[])row["ContentStatePointer"], row["DataTableName"].ToString(), row["ContentStateColumnName"].ToString(), folder, 0);

					// GetIUnknownForObject adds a COM reference, which the Release after the copy
					// balances.
					IntPtr streamPtr = Marshal.GetIUnknownForObject(stream);

					using(IStreamWrap newStream = (IStreamWrap)streamPtr)
					{
						// The copy runs opposite to the load path: from the caller's stream into
						// storage.
						ToolBox.CopyStream(newStream, originalStream);
					}

					Marshal.Release(streamPtr);
				}

				folder.Commit();
			}
		}
		/// <summary>
		/// Same flow as SaveContentConfigState, using the hierarchy columns.
		/// </summary>
		public static void SaveHierachyConfigState(IStream stream, byte[] folderSourceKey, Common.ItemPrimaryKey2 storeID)
		{
			using(BTFolder folder = new BTFolder())
			{
				DataRow row = GetSyncState(folderSourceKey, storeID);
			
				if(row != null && row["HierachyStatePointer"] != DBNull.Value)
				{
					folder.EmptyExchangeFolderSyncState(folderSourceKey, storeID, true);

					Vision.Tiers.Business.IO.BTStream originalStream = new Vision.Tiers.Business.IO.BTStream((byte[])row["HierachyStatePointer"], row["DataTableName"].ToString(), row["HierachyStateColumnName"].ToString(), folder, 0);

					IntPtr streamPtr = Marshal.GetIUnknownForObject(stream);
				
					using(IStreamWrap newStream = (IStreamWrap)streamPtr)
					{
						ToolBox.CopyStream(newStream, originalStream);
					}
				
					Marshal.Release(streamPtr);
				}

				folder.Commit();
			}
		}

		/// <summary>
		/// All MAPI property reads happen before the lock is taken, so only the database insert and
		/// commit are serialised. The returned ID is whatever AddExchangeFolder sets through its
		/// out parameter, and it starts as null.
		/// </summary>
		public static Common.ItemPrimaryKey2 AddFolder(Vision.MAPI.CSharp.Client.Items.CSCFolder folder, Common.ItemPrimaryKey2 parent, Common.ItemPrimaryKey2 storeID, Common.Storage.FolderFlags flags)
		{
			byte[] securityDescriptor = (byte[])folder.GetTagValue(PropTag.NT_SECURITY_DESCRIPTOR, null);
			byte[] sourceKey = (byte[])folder.GetTagValue(PropTag.SOURCE_KEY, null);
			byte[] parentSourceKey = (byte[])folder.GetTagValue(PropTag.PARENT_SOURCE_KEY, null);
			byte[] changeKey = (byte[])folder.GetTagValue(PropTag.CHANGE_KEY, null);

			byte[] aclData = GetFolderACL(folder);

			// create a new Active Folder
			string folderName = (string)folder.GetTagValue(PropTag.DISPLAY_NAME_W, PropTag.DISPLAY_NAME_A, "");
			// The Unicode tag is read first, then the ANSI tag, and an empty string is used when
			// neither is present.
			string containerClass = (string)folder.GetTagValue(PropTag.CONTAINER_CLASS_W, PropTag.CONTAINER_CLASS_A, "");

			Common.ItemPrimaryKey2 newFolderID = null;

			lock(_FolderAddLockCheck)
			{
				using(BTFolder btFolder = new BTFolder())
				{
					btFolder.AddExchangeFolder(parent, 
						storeID,
						sourceKey,
						parentSourceKey,
						changeKey,
						folderName,
						securityDescriptor,
						aclData,
						flags,
						containerClass,
						out newFolderID);

					btFolder.Commit();
				}
			}

			return newFolderID;
		}

		/// <summary>
		/// Writes one row element with one item element per property. Each item carries the
		/// property tag as eight uppercase hex digits; for example, 0x1234ABCD becomes
		/// tag="1234ABCD".
		/// </summary>
		private static void GetFolderACL(System.Xml.XmlTextWriter writer, SSRow row)
		{
			writer.WriteStartElement("row");

			foreach(SSPropValue aclData in row.lpProps)
			{
				writer.WriteStartElement("item");
				writer.WriteAttributeString("tag", ((uint)aclData.ulPropTag).ToString("X8"));

				object specialValue = aclData.TagValue;

				// Numbers go through XmlConvert and so are culture-invariant. Strings and binary
				// values become base64, and times become UTC ticks. OBJECT, and any type not
				// listed, produces an item with no text.
				switch(ToolBox.IdentifyDataType(aclData.ulPropTag))
					{
						case DataType.SHORT:
						{
							writer.WriteString(System.Xml.XmlConvert.ToString((short)specialValue));
							break;
						}
						case DataType.INT:
						{
							writer.WriteString(System.Xml.XmlConvert.ToString((int)specialValue));
							break;
						}
						case DataType.FLOAT:
						{
							writer.WriteString(System.Xml.XmlConvert.ToString((float)specialValue));
							break;
						}
						case DataType.DOUBLE:
						{
							writer.WriteString(System.Xml.XmlConvert.ToString((double)specialValue));
							break;
						}
						case DataType.CURRENCY:
						{
							writer.WriteString(System.Xml.XmlConvert.ToString(((System.Runtime.InteropServices.CurrencyWrapper)specialValue).WrappedObject));
							break;
						}
						case DataType.BOOLEAN:
						{
							// A boolean is written as the integer 1 or 0 rather than as true or
							// false.
							writer.WriteString(System.Xml.XmlConvert.ToString(Convert.ToInt32(specialValue)));
							break;
						}
						case DataType.OBJECT:
						{
							break;
						}
						case DataType.I8:
						{
							writer.WriteString(System.Xml.XmlConvert.ToString((long)specialValue));
							break;
						}
						case DataType.STRING_A:
						{
							byte[] stringData = System.Text.Encoding.UTF8.GetBytes((string)specialValue);
							// An empty string writes no text, which leaves the item the same as an
							// OBJECT entry.
							if(stringData.Length > 0)
							{
								writer.WriteString(System.Convert.ToBase64String(stringData));
							}

							break;
						}
						case DataType.STRING:
						{
							// Wide strings are encoded as UTF-16 before base64, whereas the
							// STRING_A case above uses UTF-8.
							byte[] stringData = System.Text.Encoding.Unicode.GetBytes((string)specialValue);
							if(stringData.Length > 0)
							{
								writer.WriteString(System.Convert.ToBase64String(stringData));
							}
							break;
						}
						case DataType.APPTIME:
						case DataType.FILETIME:
						{
							// APPTIME and FILETIME share this branch: the value is converted to
							// UTC, then written as its tick count.
							writer.WriteString(System.Xml.XmlConvert.ToString(((System.DateTime)specialValue).ToUniversalTime().Ticks));
							break;
						}
						case DataType.GUID:
						{
							writer.WriteString(System.Convert.ToBase64String(((System.Guid)specialValue).ToByteArray()));
							break;
						}
						case DataType.BINARY:
						{
							writer.WriteString(System.Convert.ToBase64String((byte[])specialValue));
							break;
						}
					}

				writer.WriteEndElement();
			}
			
			writer.WriteEndElement();
		}
	}
}
