using System;
using System.Runtime.InteropServices;
using Vision.Common;
using Vision.Common.Exceptions;
using Vision.Common.Enums;
using Vision.MAPI.Wrap.Client;
using Vision.MAPI.Wrap.Common;
using Vision.MAPI.CSharp.Client.Collections;
using Vision.MAPI.CSharp.Client.Values;
using Vision.MAPI.CSharp.Client.Items;

namespace Vision.MAPI.CSharp.Client
{
	/// <summary>
	/// Represents a MAPI session.
	/// </summary>
	public class CSCSession : CSCUnknown
	{
		public static System.Guid IID = CCMAPISession.IID;
		[StructLayout(LayoutKind.Sequential)]
		public struct MapiInit
		{
			public uint nVersion;
			public uint nFlags;
		}

		private IIMAPISession _MAPISession;
		// Only a session that initialized MAPI uninitializes it.
		private bool _Initialized;

		[DllImport("mapi32.dll", EntryPoint="MAPIInitialize", CharSet=CharSet.Ansi)]
		private static extern int privMAPIInitialize([MarshalAs(UnmanagedType.Struct)]ref MapiInit MapiInit);
		[DllImport("mapi32.dll", EntryPoint="MAPIUninitialize", CharSet=CharSet.Ansi)]
		private static extern void privMAPIUninitialize();

		/// <summary>
		/// Gets the current logged on profile. If not profile is logged on 
		/// an error will be returned.
		/// </summary>
		public string LoggedOnProfile
		{
			get
			{
				string profileName = "";
				if(this.Alive)
				{
					IIMAPITable table = null;
					SSPropTagArray proptags = null;
					// If the Unicode status table is refused, the narrow table is used with the
					// narrow display-name tag, keeping column types matched to the table.
					SCODE scode = (SCODE)_MAPISession.GetStatusTable((uint)MAPIDEF.MAPI_UNICODE, out table);
					if(scode != SCODE.SUCCESS)
					{
						scode = (SCODE)_MAPISession.GetStatusTable(0, out table);
						proptags = new SSPropTagArray(new PropTag[]{PropTag.PR_DISPLAY_NAME, PropTag.PR_RESOURCE_TYPE});
					}
					else
					{
						proptags = new SSPropTagArray(new PropTag[]{PropTag.PR_DISPLAY_NAME_W, PropTag.PR_RESOURCE_TYPE});
					}

					if(scode==SCODE.SUCCESS)
					{
						using(table)
						{
							// Column order matters: index 0 is read as the name and index 1 as the
							// resource type below.
							table.SetColumns(proptags, 0);
							//Get the total amount of rows
							uint rowCount = 0;
							scode = table.GetRowCount(0, out rowCount);
							//Fetch the rows
							if(scode ==SCODE.SUCCESS)
							{
								SSRowSet set = null;
								scode = table.QueryRows(ToolBox.UIntToint(rowCount), TBL.NONE, out set);
								if(scode==SCODE.SUCCESS)
								{
									foreach(SSRow row in set.aRow)
									{
										// Only the row whose resource type equals 0x27 supplies
										// the profile name; with no match the empty string is
										// returned.
										if((int)row.lpProps[1].TagValue == (int)RESSOURCETYPE.MAPI_SUBSYSTEM)
										{
											profileName = row.lpProps[0].TagValue.ToString();
											break;
										}
									}
								}
							}
						}
					}
				}
				return profileName;
			}
		}

		/// <summary>
		/// Gets a list of the stores under this session.
		/// </summary>
		public CSCMsgStoreCollection Stores
		{
			get
			{
				CSCMsgStoreCollection stores = null;
				if(this.Alive)
				{
					IIMAPITable table = null;
					SCODE scode = _MAPISession.GetMsgStoresTable(0, out table);
					if(scode==SCODE.SUCCESS)
					{
						// The collection receives the table; this getter does not dispose it.
						stores = new CSCMsgStoreCollection(table, this);
					}
				}
				return stores;
			}
		}

		/// <summary>
		/// Initialize a MAPI session.
		/// </summary>
		public CSCSession():
			base(null, null)
		{
			// These flags initialize MAPI for service use without COM initialization by MAPI, so
			// the calling thread must already have COM set up.
			MAPIINIT flags = MAPIINIT.NT_SERVICE|MAPIINIT.NO_COINIT|MAPIINIT.MULTITHREAD_NOTIFICATIONS;
			MMAPIINIT_0 struct_ = new MMAPIINIT_0(0, (uint)flags);
			int hr = Initialization.MMAPIInitialize(struct_);
			if(hr!=0)
			{
				// Initialization happens once per session object and is undone in Dispose.
				ThrowException("Initalizing MAPI Session", hr);
			}
			_Initialized = true;
		}

		/// <summary>
		/// Sets up an existing initialized COM pointer.
		/// </summary>
		/// <param name="session">The session to wrap.</param>
		internal CSCSession(IIMAPISession session):
			base(null, null)
		{
			// Wrapping an existing session skips initialization, and so does Dispose.
			_MAPISession = session;
		}

		/// <summary>
		/// Opens a message store with the given flags.
		/// </summary>
		public CSCMsgStore OpenMessageStore(CSCBinaryValue entryID, uint flags)
		{
			return new CSCMsgStore(this.OpenStore(entryID, flags), this);
		}

		/// <summary>
		/// Opens a message store.
		/// </summary>
		public CSCMsgStore OpenMessageStore(CSCBinaryValue entryID)
		{
			return new CSCMsgStore(this.OpenStore(entryID), this);
		}

		public CSCMsgStore OpenDefaultStore()
		{
			CSCMsgStore store_;
			IIMAPITable table = null;
			SCODE scode = _MAPISession.GetMsgStoresTable(0, out table);
			
			if(scode==SCODE.SUCCESS)
			{
				using(table)
				{
					table.SetColumns(new SSPropTagArray(new PropTag[]{PropTag.PR_ENTRYID, PropTag.PR_DEFAULT_STORE}), 0);
					uint rowCount = 0;
					table.GetRowCount(0, out rowCount);
					SSRowSet set = null;
					table.QueryRows(Convert.ToInt32(rowCount), 0, out set);
					// The store whose row is flagged PR_DEFAULT_STORE is opened.
					SSRow row = null;
					foreach(SSRow candidate in set.aRow)
					{
						if((candidate.lpProps[1].ulPropTag == PropTag.PR_DEFAULT_STORE) && (bool)candidate.lpProps[1].TagValue)
							row = candidate;
					}
					store_ = this.OpenMessageStore(new CSCEntryID(row.lpProps[0]));
				}
			}
			else
			{
				MMAPIERROR error = null;
				_MAPISession.GetLastError((uint)scode, 0, out error);
				throw new MAPIException(error.Error, ToolBox.UIntToint((uint)scode));
			}
			return store_;
		}

		internal IIMsgStore OpenStore(CSCBinaryValue entryID)
		{
			// Default flags open the store temporarily with best available access and no UI.
			return this.OpenStore( entryID, (uint)(MAPIDEF.MDB_TEMPORARY | MAPIDEF.MAPI_BEST_ACCESS | MAPIDEF.MDB_NO_DIALOG) );
		}

		internal IIMsgStore OpenStore(CSCBinaryValue entryID, uint flags)
		{
			IIMsgStore newStore = null;
			EENTRYID innerEntryID = new EENTRYID((byte[])entryID.TagValue);
			SCODE scode = _MAPISession.OpenMsgStore(0, innerEntryID, System.Guid.Empty, flags, out newStore);

			if(scode!=SCODE.SUCCESS)
			{
				MMAPIERROR error = null;
				_MAPISession.GetLastError((uint)scode, 0, out error);
				throw new MAPIException(error.Error, ToolBox.UIntToint((uint)scode));
			}
			return newStore;
		}

		/// <summary>
		/// Logon.
		/// </summary>
		/// <param name="profileName">Profile to log into.</param>
		public void Logon(string profileName)
		{
			MAPILOGON flags = MAPILOGON.NT_SERVICE | MAPILOGON.NO_MAIL | MAPILOGON.EXTENDED | MAPILOGON.EXPLICIT_PROFILE | MAPILOGON.NEW_SESSION;
			
			// A new explicit session on the named profile, with no mail spooler and no dialogs.
			int hr = Initialization.MMAPILogonEx(0, profileName, "", (uint)flags, out this._MAPISession);

			if(hr==0)
			{
				// Revitalizing with the session marks this object alive; properties like Stores
				// return null before logon.
				base.Revitalize(this._MAPISession);
			}
			else
			{
				ThrowException("Logging on", hr);
			}
		}

		/// <summary>
		/// Open's the Session's Address Book.
		/// </summary>
		/// <returns>New CSCAddressBook object.</returns>
		public CSCAddressBook OpenAddressBook()
		{
			CSCAddressBook ab = null;
			MAPIDEF flags = MAPIDEF.AB_NO_DIALOG;
			IIAddrBook ab_ = null;
			SCODE scode = (SCODE)this._MAPISession.OpenAddressBook(0, System.Guid.Empty, (uint)flags, out ab_);
			if(scode == SCODE.SUCCESS)
			{
				ab = new CSCAddressBook(ab_, this);
			}
			else
			{
				ThrowException("Opening Address Book", scode);
			}
			return ab;
		}

		/// <summary>
		/// Tear down the com reference pointer and call MAPIUninitialize()
		/// </summary>
		public override void Dispose()
		{
			if(this._MAPISession!=null)
			{
				// Logoff must precede base disposal, which releases the session pointer.
				this._MAPISession.Logoff(0, 0, 0);
			}
			base.Dispose ();
			// Uninitialize runs last, after every pointer this object holds has been released.
			if(_Initialized)
				Initialization.MMAPIUninitialize();
		}
	}
}
