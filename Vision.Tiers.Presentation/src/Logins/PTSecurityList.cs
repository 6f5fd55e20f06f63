/*
 * Lists Windows security principals by SID in a grid, filled either from given SIDs or from an
 * Active Directory search, and records which SIDs were added or removed since the last Init. Each
 * Init builds a fresh table first, loads rows, and only then binds the grid and hooks the row
 * events, so loaded rows are not counted as new. Rows from a search arrive fully resolved. Rows
 * added by SID start out unresolved and are looked up one at a time on the background worker. Each
 * result is copied back on the UI thread and the next pending row is started, with a 500 ms timer
 * restarting the chain whenever the worker is idle.
 */
using System;
using System.Security.Principal;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Vision.Tiers.Presentation.Logins
{
	public class PTSecurityList : UserControl
	{
		/// <summary>
		/// Static, so one lock is shared by every instance; it keeps the IsBusy check and
		/// RunWorkerAsync together, because starting a busy worker throws.
		/// </summary>
		private static object LockObject = new object();

		private DataTable _DataSource;
		private System.ComponentModel.IContainer components;
		private DevExpress.XtraGrid.GridControl gridControlUserSID;
		private DevExpress.XtraGrid.Views.Grid.GridView gridViewUserSID;
		private DevExpress.XtraGrid.Columns.GridColumn gridColType;
		private DevExpress.XtraGrid.Columns.GridColumn gridColDisplayName;
		private System.Windows.Forms.ImageList imageList1;
		private System.ComponentModel.BackgroundWorker backgroundWorker1;
		private System.Windows.Forms.Timer timer1;

		public bool MultiSelect
		{
			get
			{
				return gridViewUserSID.OptionsSelection.MultiSelect;
			}
			set
			{
				gridViewUserSID.OptionsSelection.MultiSelect = value;
			}
		}

		[
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public List<SecurityIdentifier> List
		{
			// Rebuilds the SIDs from the SID column of every row in the table.
			get
			{
				List<SecurityIdentifier> list = new List<SecurityIdentifier>();
				foreach (DataRow r in _DataSource.Rows)
				{
					SecurityIdentifier s = new SecurityIdentifier((string)r["SID"]);
					list.Add(s);
				}
				
				return list;
			}
			set
			{
				Init(value);
			}
		}

		[
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public List<SecurityIdentifier> Selected
		{
			get
			{
				List<SecurityIdentifier> list = new List<SecurityIdentifier>();

				// Grid row handles are mapped back to their DataRows to read the SID.
				foreach(int rh in gridViewUserSID.GetSelectedRows())
				{
					DataRow r = gridViewUserSID.GetDataRow(rh);
					SecurityIdentifier s = new SecurityIdentifier((string)r["SID"]);
					list.Add(s);
				}
				
				return list;
			}
		}

		[
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public List<SecurityIdentifier> Deleted
		{
			get
			{
				return new List<SecurityIdentifier>(_Deleted.Values);
			}
		}

		[
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public List<SecurityIdentifier> New
		{
			get
			{
				return new List<SecurityIdentifier>(_New.Values);
			}
		}

		/// <summary>
		/// Both dictionaries are used as sets keyed by SID. Add and Delete keep each SID in at most
		/// one of them: deleting and then re-adding a SID leaves it only in _New.
		/// </summary>
		private Dictionary<SecurityIdentifier, SecurityIdentifier> _Deleted = new Dictionary<SecurityIdentifier, SecurityIdentifier>();
		private Dictionary<SecurityIdentifier, SecurityIdentifier> _New = new Dictionary<SecurityIdentifier, SecurityIdentifier>();
		public PTSecurityList()
		{
			InitializeComponent();

			Init(new List<SecurityIdentifier>());
		}

		private void PostInitDataSource()
		{
			// The grid is detached before its table is replaced, and the old table's handlers are
			// removed, so an old table reports nothing.
			gridControlUserSID.DataSource = null;

			_Deleted = new Dictionary<SecurityIdentifier, SecurityIdentifier>();
			_New = new Dictionary<SecurityIdentifier, SecurityIdentifier>();

			if(_DataSource != null)
			{
				_DataSource.RowChanged -= new DataRowChangeEventHandler(DataSource_RowChanged);
				_DataSource.RowDeleted -= new DataRowChangeEventHandler(DataSource_RowDeleted);
			}

			_DataSource = new DataTable();
			_DataSource.Columns.Add("User", typeof(bool));
			DataColumn c0 = _DataSource.Columns.Add("SID", typeof(string));
			_DataSource.Columns.Add("DisplayName", typeof(string));
			_DataSource.Columns.Add("Account", typeof(string));
			_DataSource.Columns.Add("Login", typeof(string));
			_DataSource.Columns.Add("Resolved", typeof(bool));
			_DataSource.Columns.Add("Handled", typeof(bool));
			// The SID primary key makes Rows.Contains and Rows.Find work by SID string and rejects
			// duplicate rows.
			_DataSource.PrimaryKey = new DataColumn[] { c0 };
		}

		private void PreInitDataSource()
		{
			gridControlUserSID.BeginUpdate();
			
			gridControlUserSID.DataSource = _DataSource;
			
			gridViewUserSID.MoveFirst();
			
			// Hooked only after rows are loaded, so Init's own rows never enter _New.
			_DataSource.RowChanged += new DataRowChangeEventHandler(DataSource_RowChanged);
			_DataSource.RowDeleted += new DataRowChangeEventHandler(DataSource_RowDeleted);

			gridControlUserSID.EndUpdate();
		}
		
		public void Init(List<SecurityIdentifier> list)
		{
			PostInitDataSource();

			// An empty list skips the domain lookup, so no directory is contacted.
			if(list.Count > 0)
			{
				List<SecurityIdentifier> domainSids = new List<SecurityIdentifier>();
				List<SecurityIdentifier> otherSids = new List<SecurityIdentifier>();

				using(Domain domain = Domain.GetCurrentDomain())
				{
					using(DirectoryEntry entry = domain.GetDirectoryEntry())
					{
						SecurityIdentifier domainSid = new SecurityIdentifier((byte[])entry.Properties["objectSID"].Value, 0);

						foreach(SecurityIdentifier s in list)
						{
							// IsEqualDomainSid compares only the domain part, which splits
							// current-domain SIDs from all others; the current-domain ones are
							// added first.
							if(domainSid.IsEqualDomainSid(s))
							{
								domainSids.Add(s);
							}
							else
							{
								otherSids.Add(s);
							}
						}
					}
				}

				foreach(SecurityIdentifier sid in domainSids)
				{
					Add(sid);
				}

				foreach(SecurityIdentifier sid in otherSids)
				{
					Add(sid);
				}
			}

			PreInitDataSource();
		}

		public void Init(DirectoryEntry rootEntry, string filter, bool includeGruops, bool onlyMail)
		{
			PostInitDataSource();
			using(DirectorySearcher search = new DirectorySearcher(rootEntry))
			{
				search.SearchScope = SearchScope.Subtree;

				search.PropertiesToLoad.Add("displayName");
				search.PropertiesToLoad.Add("sAMAccountName");
				search.PropertiesToLoad.Add("canonicalName");
				search.PropertiesToLoad.Add("userPrincipalName");
				search.PropertiesToLoad.Add("name");
				search.PropertiesToLoad.Add("displayName");
				search.PropertiesToLoad.Add("objectSID");
				search.PropertiesToLoad.Add("objectClass");

				string objectClassFilter = includeGruops ? "(objectClass=group)" : "";
				string mailFilter = onlyMail ? "(legacyExchangeDN=*)" : "";

				// With filter "ab", groups included and no mail filter, this gives
				// (&(|(objectClass=user)(objectClass=group))(|(displayName=ab*)(samAccountName=ab*)(name=ab*))).
				// A null or empty filter turns each name clause into "=*".
				search.Filter = String.Format("(&{1}(|(objectClass=user){2})(|(displayName={0}*)(samAccountName={0}*)(name={0}*)))",
					EscapeLdapFilter(filter), mailFilter, objectClassFilter);

				search.Sort = new SortOption("name", SortDirection.Ascending);

				using(SearchResultCollection results = search.FindAll())
				{
					// Search rows are added with Handled set, so the background worker never looks
					// them up again.
					Add(results);
				}
			}
			PreInitDataSource();
		}

		private static string EscapeLdapFilter(string value)
		{
			// Escapes backslash, parentheses and NUL as \xx hex codes, one character at a time;
			// for example, "a(b" becomes "a\28b".
			if(string.IsNullOrEmpty(value))
			{
				return value;
			}

			StringBuilder sb = new StringBuilder();
			foreach(char ch in value)
			{
				switch(ch)
				{
					case '\\':
						sb.Append("\\5c");
						break;
					case '(':
						sb.Append("\\28");
						break;
					case ')':
						sb.Append("\\29");
						break;
					case '\0':
						sb.Append("\\00");
						break;
					default:
						sb.Append(ch);
						break;
				}
			}
			return sb.ToString();
		}

		private void DataSource_RowDeleted(object sender, DataRowChangeEventArgs e)
		{
		}

		private void DataSource_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			// Only Add actions are recorded: FinalInit writes back through ItemArray, which raises
			// Change.
			if(e.Action == DataRowAction.Add)
			{
				SecurityIdentifier sid = new SecurityIdentifier((string)e.Row["SID"]);

				_Deleted.Remove(sid);

				if(!_New.ContainsKey(sid))
				{
					_New.Add(sid, sid);
				}
			}
		}

		private void gridViewUserSID_CustomDrawCell(object sender, DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventArgs e)
		{
			DataRow r = gridViewUserSID.GetDataRow(e.RowHandle);
			switch(e.Column.FieldName.ToLower())
			{
				// The table has no Type column, so this cell is drawn from User: image 0 for a
				// user, image 1 for a group, and nothing when User is DBNull. e.Handled stops the
				// default drawing.
				case "type":
					if(r["User"] != DBNull.Value)
					{
						e.Graphics.DrawImage((((bool)r["User"]) ? imageList1.Images[0] : imageList1.Images[1]), e.Bounds);
					}
					e.Handled = true;
					break;
				case "displayname":
					break;
			}
		}

		public void Add(SecurityIdentifier sid)
		{
			if(!_DataSource.Rows.Contains(sid.ToString()))
			{
				// A placeholder row: User is unknown, DisplayName shows the raw SID, and Resolved
				// and Handled are false until the worker has looked it up.
				DataRow r = _DataSource.Rows.Add
					(
					DBNull.Value
					, sid.ToString()
					, sid.ToString()
					, ""
					, ""
					, false
					, false
					);

				// If the worker is busy, the row waits with Handled false until the completion
				// chain or the timer picks it up.
				Init(r);
			}
		}

		public void Add(SearchResultCollection results)
		{
			// Caches the upper-cased domain name per DNS domain for this call only, so each domain
			// is bound once per result set.
			Dictionary<string, string> NetBIOSNameCash = new Dictionary<string, string>();

			foreach(SearchResult r in results)
			{
				SecurityIdentifier sid = new SecurityIdentifier((byte[])GetProp(r, "objectSID", new byte[] {}), 0);

				if(!_DataSource.Rows.Contains(sid.ToString()))
				{
					DataRow row = _DataSource.NewRow();
					row["SID"] = sid.ToString();
					row["DisplayName"] = GetProp(r, "displayName", "");
					row["Account"] = GetProp(r, "sAMAccountName", "");
					row["User"] = IsUser(r);
					try
					{
						string cn = (string)GetProp(r, "canonicalName", "");
						// A canonicalName such as "a.b/Users/x" is cut to "a.b" at its first
						// slash.
						int n = cn.IndexOf("/");
						if(n > 0)
						{
							cn = cn.Substring(0, n);
						}

						if(!NetBIOSNameCash.ContainsKey(cn))
						{
							using(Domain domain = Domain.GetDomain(new DirectoryContext(DirectoryContextType.Domain, cn)))
							{
								using(DirectoryEntry subD = domain.GetDirectoryEntry())
								{
									NetBIOSNameCash.Add(cn, GetProp(subD.Properties, "name", "").ToString().ToUpper());
								}
							}
						}
						row["Login"] = string.Format("{0}\\{1}", NetBIOSNameCash[cn], GetProp(r, "sAMAccountName", ""));
					}
					catch
					{
						// Any failure to build DOMAIN\account falls back to userPrincipalName.
						row["Login"] = GetProp(r, "userPrincipalName", "");
					}
					row["Resolved"] = true;
					row["Handled"] = true;

					// Runs before the row joins the table, so Find returns null and only the
					// DisplayName is formatted.
					FinalInit(row);

					_DataSource.Rows.Add(row);
				}
			}
		}

		public void Delete(SecurityIdentifier sid)
		{
			DataRow r = _DataSource.Rows.Find(sid.ToString());
			if(r != null)
			{
				gridViewUserSID.BeginDataUpdate();
				// Rows in this table are never accepted, so Delete removes the row outright rather
				// than leaving it marked deleted.
				r.Delete();
				gridViewUserSID.EndDataUpdate();
			}

			// The SID is recorded in _Deleted even when no row for it was found.
			_New.Remove(sid);
			if(!_Deleted.ContainsKey(sid))
			{
				_Deleted.Add(sid, sid);
			}
		}

		private object GetProp(System.DirectoryServices.PropertyCollection col, string name, object defaultVal)
		{
			// Value returns a single object, or an object array for several values, which IsUser
			// casts for objectClass.
			return col.Contains(name) && col[name].Count > 0 ? col[name].Value : defaultVal;
		}

		private object GetProp(SearchResult res, string name, object defaultVal)
		{
			return res.Properties.Contains(name) && res.Properties[name].Count > 0 ? res.Properties[name][0] : defaultVal;
		}

		private object[] GetProps(SearchResult res, string name, object[] defaultVal)
		{
			List<object> list = new List<object>();

			if(res.Properties.Contains(name) && res.Properties[name].Count > 0)
			{
				foreach(object o in res.Properties[name])
				{
					list.Add(o);
				}
			}

			return list.ToArray();
		}

		private object IsUser(System.DirectoryServices.PropertyCollection col)
		{
			return IsUser((object[])GetProp(col, "objectClass", new object[] { }));
		}
		private object IsUser(SearchResult res)
		{
			return IsUser(GetProps(res, "objectClass", new object[] { }));
		}
		private object IsUser(object[] vals)
		{
			object result = DBNull.Value;

			// The first "user" or "group" value decides the result, compared case-insensitively;
			// with neither, DBNull is returned and no icon is drawn.
			foreach(string s in vals)
			{
				if(s.ToLower() == "user")
				{
					result = true;
					break;
				}
				if(s.ToLower() == "group")
				{
					result = false;
					break;
				}
			}

			return result;
		}

		private void Init(DataRow row)
		{
			lock(LockObject)
			{
				if(!backgroundWorker1.IsBusy)
				{
					backgroundWorker1.RunWorkerAsync(row);
				}
			}
		}

		private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
		{
			DataRow r = e.Argument as DataRow;

			if((bool)r["Handled"] == false)
			{
				// The worker fills a copy built from a cloned schema and never writes to the bound
				// table off the UI thread.
				DataRow row = _DataSource.Clone().NewRow();
				row.ItemArray = r.ItemArray;

				try
				{
					SecurityIdentifier sid = new SecurityIdentifier((string)r["SID"]);
					// Binding by <SID=...> finds the object without knowing its path, and
					// RefreshCache loads only the listed attributes.
					using(DirectoryEntry adEntry = new DirectoryEntry(string.Format("LDAP://<SID={0}>", sid.ToString())))
					{
						adEntry.RefreshCache(new string[] { "displayName", "userPrincipalName", "sAMAccountName", "objectClass", "canonicalName" });
						row["DisplayName"] = GetProp(adEntry.Properties, "displayName", "");
						row["Account"] = GetProp(adEntry.Properties, "sAMAccountName", "");
						row["User"] = IsUser(adEntry.Properties);
						try
						{
							string cn = (string)GetProp(adEntry.Properties, "canonicalName", "");
							int n = cn.IndexOf("/");
							if(n > 0)
							{
								cn = cn.Substring(0, n);
							}
							// The "name" of the domain head, reached through its DNS name, gives
							// the DOMAIN part of the login.
							using(DirectoryEntry d = new DirectoryEntry("LDAP://" + cn))
							{
								row["Login"] = string.Format("{0}\\{1}", GetProp(d.Properties, "name", "").ToString().ToUpper(), GetProp(adEntry.Properties, "sAMAccountName", ""));
							}
						}
						catch
						{
							row["Login"] = GetProp(adEntry.Properties, "userPrincipalName", "");
						}
						row["Resolved"] = true;
					}
				}
				catch
				{
				}
				// Any lookup failure is swallowed, leaving Resolved false but Handled true, so
				// FinalInit shows the SID and the row is not retried.
				row["Handled"] = true;

				e.Result = row;
			}
		}

		private void FinalInit(DataRow row)
		{
			if((bool)row["Resolved"])
			{
				// DisplayName "Ann Lee" with Login "A\ann" becomes "Ann Lee (A\ann)"; without a
				// display name, the account name is used, and without that, only the login.
				if((string)row["DisplayName"] != "")
				{
					row["DisplayName"] = string.Format("{0} ({1})", row["DisplayName"], row["Login"].ToString());
				}
				else
					if((string)row["Account"] != "")
					{
						row["DisplayName"] = string.Format("{0} ({1})", row["Account"], row["Login"].ToString());
					}
					else
					{
						row["DisplayName"] = string.Format("{0}", row["Login"].ToString());
					}
			}
			else
			{
				row["DisplayName"] = row["SID"].ToString();
			}

			DataRow existing = _DataSource.Rows.Find(row["SID"]);
			if(existing != null)
			{
				// Copying the values onto the row that is already in the table updates the bound
				// grid in place.
				existing.ItemArray = row.ItemArray;
			}
		}

		private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			lock(LockObject)
			{
				if(!backgroundWorker1.CancellationPending)
				{
					
					DataRow r = e.Result as DataRow;

					FinalInit(r);

					// Starting the next row with Handled = 0 chains lookups so that only one runs
					// at a time.
					DataRow[] rows = _DataSource.Select("Handled = 0");
					
					if(rows.Length > 0)
					{
						backgroundWorker1.RunWorkerAsync(rows[0]);
					}
				}
			}
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			lock(LockObject)
			{
				// Starts the next pending row whenever the worker is idle, whatever left rows
				// pending.
				if(!backgroundWorker1.IsBusy)
				{
					DataRow[] rows = _DataSource.Select("Handled = 0");
					if(rows.Length > 0)
					{
						backgroundWorker1.RunWorkerAsync(rows[0]);
					}
				}

			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			DevExpress.XtraGrid.GridLevelNode gridLevelNode1 = new DevExpress.XtraGrid.GridLevelNode();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PTSecurityList));
			this.gridControlUserSID = new DevExpress.XtraGrid.GridControl();
			this.gridViewUserSID = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.gridColType = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gridColDisplayName = new DevExpress.XtraGrid.Columns.GridColumn();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.gridControlUserSID)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewUserSID)).BeginInit();
			this.SuspendLayout();
			// 
			// gridControlUserSID
			// 
			this.gridControlUserSID.Dock = System.Windows.Forms.DockStyle.Fill;
			gridLevelNode1.RelationName = "Level1";
			this.gridControlUserSID.LevelTree.Nodes.AddRange(new DevExpress.XtraGrid.GridLevelNode[] {
			gridLevelNode1});
			this.gridControlUserSID.Location = new System.Drawing.Point(0, 0);
			this.gridControlUserSID.MainView = this.gridViewUserSID;
			this.gridControlUserSID.Name = "gridControlUserSID";
			this.gridControlUserSID.Size = new System.Drawing.Size(392, 174);
			this.gridControlUserSID.TabIndex = 0;
			this.gridControlUserSID.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
			this.gridViewUserSID});
			// 
			// gridViewUserSID
			// 
			this.gridViewUserSID.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
			this.gridColType,
			this.gridColDisplayName});
			this.gridViewUserSID.GridControl = this.gridControlUserSID;
			this.gridViewUserSID.Images = this.imageList1;
			this.gridViewUserSID.Name = "gridViewUserSID";
			this.gridViewUserSID.OptionsBehavior.Editable = false;
			this.gridViewUserSID.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.gridViewUserSID.OptionsSelection.MultiSelect = true;
			this.gridViewUserSID.OptionsView.ShowColumnHeaders = false;
			this.gridViewUserSID.OptionsView.ShowGroupPanel = false;
			this.gridViewUserSID.OptionsView.ShowHorzLines = false;
			this.gridViewUserSID.OptionsView.ShowIndicator = false;
			this.gridViewUserSID.OptionsView.ShowVertLines = false;
			this.gridViewUserSID.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.gridViewUserSID_CustomDrawCell);
			// 
			// gridColType
			// 
			this.gridColType.Caption = "Type";
			this.gridColType.FieldName = "Type";
			this.gridColType.MaxWidth = 20;
			this.gridColType.Name = "gridColType";
			this.gridColType.Visible = true;
			this.gridColType.VisibleIndex = 0;
			this.gridColType.Width = 20;
			// 
			// gridColDisplayName
			// 
			this.gridColDisplayName.Caption = "DisplayName";
			this.gridColDisplayName.FieldName = "DisplayName";
			this.gridColDisplayName.Name = "gridColDisplayName";
			this.gridColDisplayName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
			this.gridColDisplayName.Visible = true;
			this.gridColDisplayName.VisibleIndex = 1;
			// 
			// imageList1
			// 
			// The form's resources (its user and group pictures) were not shipped: stock icons stand in.
			this.imageList1.Images.AddRange(new System.Drawing.Image[] { System.Drawing.SystemIcons.Information.ToBitmap(), System.Drawing.SystemIcons.Application.ToBitmap() });
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "2.ico");
			this.imageList1.Images.SetKeyName(1, "1.ico");
			// 
			// backgroundWorker1
			// 
			this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
			this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 500;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// PTSecurityList
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gridControlUserSID);
			this.Name = "PTSecurityList";
			this.Size = new System.Drawing.Size(392, 174);
			((System.ComponentModel.ISupportInitialize)(this.gridControlUserSID)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewUserSID)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
