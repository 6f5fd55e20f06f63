/*
 * Enumerates the stores available to a session. Rows are loaded lazily from the business tier and
 * turned into a PTStore as each one is read. The collection is its own enumerator, so
 * GetEnumerator rewinds shared state and only one enumeration can run at a time. PTAllStores
 * replaces the loading step to list every store regardless of session.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

using Vision.Common;
using Vision.Common.Storage;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Folders;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;

namespace Vision.Tiers.Presentation.Stores
{
	#region PTStores

	public class PTStores : System.Collections.IEnumerable, System.Collections.IEnumerator
	{
		#region Const / Data

		private PTTableEnumurator _Cache = null;
		private PTSession _Login = null;
		private DataRow _Current = null;

		#endregion

		#region Properties

		public virtual int Count
		{
			get
			{
				// Returns 0 until rows are loaded; reading Count never triggers FillBuffer.
				if(Cache != null)
					return Cache.Table.Rows.Count;
				else
					return 0;
			}
		}

		internal PTSession Login
		{
			get{return _Login;}
		}
		
		protected internal PTTableEnumurator Cache
		{
            set
            {
                _Cache = value;
            }
			get{return _Cache;}
		}

		#endregion

		#region Destructor / Constructor

		protected PTStores()
		{
		}

		internal PTStores(PTSession login)
		{
			this._Login = login;
		}

		internal PTStores(PTSession login, DataTable storeTable)
		{
			this._Login = login;
			this._Cache = new PTTableEnumurator(storeTable);
		}
		
		#endregion
		
		#region Object Services
		
		public virtual IEnumerator GetEnumerator()
		{
			// Rewinds rows that are already loaded without reloading them. If nothing is loaded
			// yet, MoveNext loads them.
			if(_Cache != null)
				_Cache.Reset();
			_Current = null;
			return this;
		}

		public void Add(object store)
		{
		}

		protected internal void SetCache(DataTable table)
		{
			_Cache = new PTTableEnumurator(table);
		}

		#endregion

		#region Methods

		#region IEnumerator Members

		internal virtual void FillBuffer()
		{
			BTLogin server = new BTLogin();
			DataTable table = new DataTable();

			// Client accessing on behalf of server...give'm whatever they want.
			if(this._Login.Identity.Origin == LoginOrigin.CommandLine)
			{
				table = server.GetAllStores();
			}
			else
			{
				BTLogin s = new BTLogin();

				DataRow login = s.Get(this._Login.Identity);

				// Try to look up the login based on a user account name if it's available.
				if(login == null && _Login.Identity is PTWindowsIdentifier)
				{
					// Windows identities with no direct match get a second lookup by account name.
					// Any exception there leaves the login unmatched and the table empty.
					try
					{
						PTWindowsIdentifier wid = _Login.Identity as PTWindowsIdentifier;
						LookUpAccountName lookup = new LookUpAccountName(wid);
						if(lookup.Succes)
							login = s.Get(lookup);
					}
					catch{}
				}

				if(login != null)
				{
					// If able to lookup or determine a login, get list of available stores for the identifier.
					table = s.GetStores(new Vision.Common.ItemPrimaryKey2((int)login["Identifier"]));
				}
			}

			_Cache = new PTTableEnumurator(table);
		}

		#endregion

		#region Enumerator Wrappers

		public bool MoveNext()
		{
			bool ret;

			if(_Cache == null)
				FillBuffer();

			// Loads rows on first use, including after Reset, so a Reset followed by MoveNext
			// queries the server again.
			ret = _Cache.MoveNext();

			if(ret)
				_Current = (DataRow)_Cache.Current;

			return ret;
		}
		
		public void Reset()
		{
			// Drops the loaded rows rather than rewinding them, unlike GetEnumerator.
			_Cache = null;
		}

		public object Current
		{
			get
			{
				// Builds a new PTStore on every read; the result is null for rows whose source is
				// not Exchange.
				if(_Current != null)
					return PTStore.Initialize(_Login, _Current);
				else
					return null;
			}
		}

		#endregion

		#endregion
	}

	#endregion

	#region Sub-Classes

	#region All

	public class PTAllStores : PTStores
	{
		public PTAllStores()
		{}

		/// <summary>
		/// Lists every store from the business tier. This class never sets a session, so Current
		/// passes a null login to PTStore.Initialize.
		/// </summary>
		internal override void FillBuffer()
		{
			using(BTStore store = new BTStore(true))
			{
				DataTable table = store.GetAll();
				SetCache(table);
			}
		}
	}

	#endregion

	#endregion
}
