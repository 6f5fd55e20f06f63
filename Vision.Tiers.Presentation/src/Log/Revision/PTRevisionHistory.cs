using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

using Vision.Common;
using Vision.Common.Storage;
using Vision.Tiers.Business;
using Vision.Tiers.Business.Localization;
using Vision.Tiers.Business.Logs.Revision;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Stores;

namespace Vision.Tiers.Presentation.Log.Revision
{
    #region PTRevisionEntry
    /// <summary>
    /// Represents an entry in the revision log.
    /// </summary>
    public class PTRevisionEntry
    {
        /// <summary>
        /// A presentation tier representation of the login affected by a clearance change, cached after the first lookup.
        /// </summary>
        public PTLogin _AffectedLogin;
        public List<PTMessage> _AffectedItems = new List<PTMessage>();

        // raw row reader
        private DataRow _LoginRow;
        private DataRow _Row;

        /// <summary>
        /// A string that summarizes the class instance for display to the user.
        /// </summary>
        public string Header
        {
            get
            {
                string type = "";
                switch(this.Type)
                {
                    case RevisionLogEntry.Creation:
                        type = string.Format("{0} ({1})", Localized.GetText(Localized.TextString.RevisionCreatedDocumentClearanceType), this.ApprovedBy);
                        break;
                    case RevisionLogEntry.Modification:
                        type = Localized.GetText(Localized.TextString.RevisionModifiedDocumentClearanceType);
                        break;
                    case RevisionLogEntry.GrantClearance:
                        type = string.Format("{0} {1}", Localized.GetText(Localized.TextString.RevisionGrantedClearance), (this.AffectedLogin != null) ? this.AffectedLogin.DisplayName : Localized.GetText(Localized.TextString.RevisionUnknown));
                        break;
                    case RevisionLogEntry.RemoveClearance:
                        type = string.Format("{0} {1}", Localized.GetText(Localized.TextString.RevisionRemovedClearance), (this.AffectedLogin != null) ? this.AffectedLogin.DisplayName : Localized.GetText(Localized.TextString.RevisionUnknown));
                        break;
                    case RevisionLogEntry.Discovery:
                        type = Localized.GetText(Localized.TextString.RevisionPerformedDiscoventType);
                        break;
                    case RevisionLogEntry.Search:
                        type = Localized.GetText(Localized.TextString.RevisionPerformedSearchType);
                        break;
                }

                return string.Format("{0} {1} {2}", 
                    this.Date.ToShortDateString(),
                    this.Date.ToShortTimeString(),
                    type);
            }
        }

        /// <summary>
        /// Numeric identifier of this entry.
        /// </summary>
        public int IdentifierNumeric
        {
            get
            {
                return (int)_Row["Identifier"];
            }
        }

        /// <summary>
        /// The session under which the change was performed by the user.
        /// </summary>
        public int SessionID
        {
            get
            {
                return (int)_Row["SessionID"];
            }
        }

        /// <summary>
        /// The type of revision log entry.
        /// </summary>
        public RevisionLogEntry Type
        {
            get
            {
                // The column holds a short, so it is unboxed as short before the enum conversion;
                // a direct cast to the enum from the boxed value would throw.
                return (RevisionLogEntry)(short)_Row["Type"];
            }
        }

        /// <summary>
        /// The date of the revision log entry.
        /// </summary>
        public DateTime Date
        {
            get
            {
                // The stored value is read as UTC-style time and converted to local time for
                // display.
                return ((DateTime)_Row["Date"]).ToLocalTime();
            }
        }

        /// <summary>
        /// A description of the revision log entry.
        /// </summary>
        public string Description
        {
            get 
            {
                return (string)_Row["Description"];
            }
        }

        /// <summary>
        /// The user that approved the entry, in case one exists.
        /// </summary>
        public string ApprovedBy
        {
            get
            {
                // This assumes the login lookup in the constructor found a row; if none was found,
                // this throws.
                return ((string)_LoginRow["DisplayName"]);
            }
        }

        /// <summary>
        /// A list of items affected by content indexing (either meta data changes or search performed).
        /// </summary>
        public List<PTMessage> AffectedItems
        {
            get
            {
                // Only discovery and search entries have affected messages; every other type
                // returns the empty list.
                switch (this.Type)
                {
                    case RevisionLogEntry.Discovery:
                    case RevisionLogEntry.Search:
                        // Loaded once per instance. An entry with no stored items reloads on every
                        // read, because the list stays empty.
                        if (_AffectedItems.Count == 0)
                        {
                            using (BTRevisionLog log = new BTRevisionLog())
                            {
                                List<List<MessageEntryID>> lists = new List<List<MessageEntryID>>();
                                List<MessageEntryID> items = new List<MessageEntryID>();
                                lists.Add(items);

                                DataTable table = log.GetEntries(new ItemPrimaryKey2(IdentifierNumeric));
                                foreach (DataRow row in table.Rows)
                                {
                                    // Identifiers are split into batches of at most 50 messages.
                                    // For example, 120 rows give batches of 50, 50 and 20, and
                                    // each batch gets its own enumerator and value cache.
                                    if (items.Count >= 50)
                                    {
                                        // only 50 messages may be instantiated at a time
                                        items = new List<MessageEntryID>();
                                        lists.Add(items);
                                    }
                                    // The column values are converted rather than unboxed, so the
                                    // database may store them in a wider or narrower numeric type.
                                    items.Add(new MessageEntryID(Convert.ToInt64(row["MessageID"]), Convert.ToInt32(row["StoreID"])));
                                }

                                PTMessageEnumerator e;
                                foreach (List<MessageEntryID> l in lists)
                                {
                                    e = new PTMessageEnumerator(l.ToArray(), new PTValueCache(), StoreSource.LoggedIn);
                                    foreach (PTMessage message in e)
                                    {
                                        _AffectedItems.Add(message);
                                    }
                                }
                            }
                        }
                        break;
                }
                return _AffectedItems;
            }
        }

        /// <summary>
        /// The login that was affected by a clearance change, in case one exists.
        /// </summary>
        public PTLogin AffectedLogin
        {
            get
            {
                // Any failure during the lookup leaves the login as null, so Header shows the
                // localized "unknown" text instead of failing.
                try
                {
                    switch (this.Type)
                    {
                        case RevisionLogEntry.GrantClearance:
                        case RevisionLogEntry.RemoveClearance:
                            #region Affected Login
                            // The log connection is opened on every read of a clearance entry,
                            // even when the login is already cached.
                            using (BTRevisionLog log = new BTRevisionLog())
                            {
                                if (_AffectedLogin == null)
                                {
                                    DataTable table = log.GetEntries(new ItemPrimaryKey2(IdentifierNumeric));
                                    if (table.Rows.Count > 0)
                                    {
                                        // Only the first row is used: the store of the first
                                        // affected item determines the login, and that store's
                                        // main login is taken as the affected one.
                                        Guid storeID = PTStore.TranslateIdentifierToGuidKey(new ItemPrimaryKey2((int)table.Rows[0]["StoreID"]));
                                        using (BTStore store = new BTStore(true))
                                        {
                                            DataRow row = store.GetMainLogin(storeID);
                                            if (row != null)
                                            {
                                                _AffectedLogin = new PTLogin(row);
                                            }
                                        }
                                    }
                                }
                            }
                            #endregion
                            break;
                    }
                }
                catch
                {
                    // not the end of the world
                    _AffectedLogin = null; 
                }
                return _AffectedLogin;
            }
        }

        /// <summary>
        /// The Intellego login ID.
        /// </summary>
        public ItemPrimaryKey2 LoginID
        {
            get
            {
                return new ItemPrimaryKey2((int)_Row["loginID"]);
            }
        }

        /// <summary>
        /// String representation of the class.
        /// </summary>
        /// <returns>A string that represents the class.</returns>
        public override string ToString()
        {
            return this.Type.ToString();
        }

        /// <summary>
        /// Each entry looks up its login as soon as it is created, so building the history runs one
        /// login query per row.
        /// </summary>
        internal PTRevisionEntry(DataRow row)
        {
            _Row = row;
            BTLogin l = new BTLogin();
            _LoginRow = l.Get(new ItemPrimaryKey2((int)row["loginID"]));
        }
    }
    #endregion

    #region PTRevisionHistory
    /// <summary>
    /// A list of revision log history entries used for overview tasks.
    /// </summary>
    public class PTRevisionHistory : IEnumerable<PTRevisionEntry>, IEnumerable, IEnumerator<PTRevisionEntry>, IDisposable, IEnumerator, System.ComponentModel.IListSource
    {
        private List<PTRevisionEntry> _List = new List<PTRevisionEntry>();
        private int _Index = -1;

        /// <summary>
        /// Instantiates an instance of the class.
        /// </summary>
        public PTRevisionHistory() 
        {
            using (BTRevisionLog log = new BTRevisionLog())
            {
                // All entries are loaded eagerly when the history is built; the list is not
                // refreshed afterwards.
                foreach (DataRow row in log.GetEntries().Rows)
                {
                    _List.Add(new PTRevisionEntry(row));
                }
            }
        }

        /// <summary>
        /// True if the object contains a list.
        /// </summary>
        public bool ContainsListCollection
        {
            get
            {
                // True only when at least one entry exists, so data binding treats an empty
                // history as having no list.
                return _List.Count > 0;
            }
        }

        /// <summary>
        /// Returns a collection of internal list of <see cref="PTRevisionEntry"/> that the user has access to.
        /// </summary>
        /// <returns>A collection of internal list of <see cref="PTRevisionEntry"/> that the user has access to.</returns>
        public System.Collections.IList GetList()
        {
            return _List;
        }

        /// <summary>
        /// Returns an enumerator that can iterate through a collection.
        /// </summary>
        /// <returns>An <see cref="IEnumerator"/> object that can be used to iterate through the collection. </returns>
        public IEnumerator<PTRevisionEntry> GetEnumerator()
        {
            return _List.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _List.GetEnumerator();
        }

        /// <summary>
        /// Gets the current element in the collection.
        /// </summary>
        /// <returns>The current element in the collection.</returns>
        public PTRevisionEntry Current
        {
            get
            {
                if (_Index < 0 || _Index >= _List.Count)
                {
                    return null;
                }
                return _List[_Index];
            }
        }

        /// <summary>
        /// Releases all resources used by the enumeration (calls <see cref="Reset"/>).
        /// </summary>
        public void Dispose()
        {
            // Dispose only rewinds the position; the entries stay in memory, so the instance can
            // be enumerated again.
            Reset();
        }

        object System.Collections.IEnumerator.Current
        {
            get { return this.Current; }
        }

        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns>True if the enumerator was successfully advanced to the next element; false if the enumerator has passed the end of the collection.</returns>
        public bool MoveNext()
        {
            // The index stops one past the end, so calling MoveNext again after the end keeps
            // returning false and Current returns null.
            if (_Index < _List.Count)
            {
                _Index++;
            }
            return _Index < _List.Count;
        }

        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in the collection.
        /// </summary>
        public void Reset()
        {
            _Index = -1;
        }
    }
    #endregion

    #region PTRevisionLogAdmin
    /// <summary>
    /// Represents a user that has access to the Revision Log.
    /// </summary>
    public class PTRevisionLogAdmin
    {
        private System.Security.Principal.SecurityIdentifier _SID;

        /// <summary>
        /// The SID of the user this instance represents.
        /// </summary>
        public System.Security.Principal.SecurityIdentifier SID
        {
            get
            {
                return _SID;
            }
        }

        /// <summary>
        /// Instantiates an instance of the class
        /// </summary>
        /// <param name="sid">The SID of the user.</param>
        public PTRevisionLogAdmin(string sid)
        {
            _SID = new System.Security.Principal.SecurityIdentifier(sid);
        }

        internal PTRevisionLogAdmin(System.Security.Principal.SecurityIdentifier sid)
        {
            _SID = sid;
        }
    }
    #endregion

    #region PTRevisionLogAdminCollection
    /// <summary>
    /// A collection of <see cref="PTRevisionLogAdmin"/> items.
    /// </summary>
    public class PTRevisionLogAdminCollection : IEnumerable<PTRevisionLogAdmin>
    {
        /// <summary>
        /// How many items that exist in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return _List.Count;
            }
        }

        List<PTRevisionLogAdmin> _List = new List<PTRevisionLogAdmin>();

        /// <summary>
        /// Instantiates an instance of the class.
        /// </summary>
        public PTRevisionLogAdminCollection()
        {
            Init();
        }

        private void Init()
        {
            // The list is rebuilt from configuration rather than edited, so it mirrors the stored
            // tag after Remove.
            _List = new List<PTRevisionLogAdmin>();
            using (BTConfiguration config = new BTConfiguration(true))
            {
                // The admin list is stored as a multi-valued configuration tag of SID strings. A
                // malformed string throws here, during construction.
                string[] sids = config.GetTagValues(Vision.Common.Storage.ConfigurationTags.Tag_1_0_RevisionLogAdmins);
                if (sids != null)
                {
                    foreach (string s in sids)
                    {
                        System.Security.Principal.SecurityIdentifier sid = new System.Security.Principal.SecurityIdentifier(s);
                        _List.Add(new PTRevisionLogAdmin(sid));
                    }
                }
            }
        }

        /// <summary>
        /// Removes a user from the collection.
        /// </summary>
        /// <param name="sid">The SID of the user that should be removed.</param>
        public void Remove(System.Security.Principal.SecurityIdentifier sid)
        {
            List<string> sids = new List<string>();
            // The read uses a separate configuration instance from the write below. The stored
            // values are read fresh, so changes made elsewhere since this collection was built are
            // kept.
            using (BTConfiguration config = new BTConfiguration(true))
            {
                string[] vals = config.GetTagValues(Vision.Common.Storage.ConfigurationTags.Tag_1_0_RevisionLogAdmins);
                if (vals != null)
                {
                    sids.AddRange(vals);
                }
            }
            // The comparison is on exact SID strings, and only the first match is removed. Nothing
            // is written when the SID is absent.
            if (sids.Remove(sid.ToString()))
            {
                // update config tag and flush it to the database
                using (BTConfiguration config = new BTConfiguration())
                {
                    config.SetTagValue(Vision.Common.Storage.ConfigurationTags.Tag_1_0_RevisionLogAdmins, sids.ToArray());
                    config.Commit();
                }
                // re-initiate
                Init();
            }
        }

        /// <summary>
        /// Adds a user that should be granted administrative access to the revision log.
        /// </summary>
        /// <param name="sid">The SID of the user to add.</param>
        public void Add(System.Security.Principal.SecurityIdentifier sid)
        {
            List<string> sids = new List<string>();
            using (BTConfiguration config = new BTConfiguration(true))
            {
                string[] vals = config.GetTagValues(Vision.Common.Storage.ConfigurationTags.Tag_1_0_RevisionLogAdmins);
                if (vals != null)
                {
                    sids.AddRange(vals);
                }
            }
            // Adding an existing SID does nothing. The in-memory list is appended rather than
            // reloaded, so it may differ from configuration if the tag was changed elsewhere.
            if (!sids.Contains(sid.ToString()))
            {
                // update config tag and flush it to the database
                sids.Add(sid.ToString());
                using (BTConfiguration config = new BTConfiguration())
                {
                    config.SetTagValue(Vision.Common.Storage.ConfigurationTags.Tag_1_0_RevisionLogAdmins, sids.ToArray());
                    config.Commit();
                }

                // create instance and add to collection
                _List.Add(new PTRevisionLogAdmin(sid));
            }
        }

        /// <summary>
        /// Verifies whether the specified user has access to administer the revision log.
        /// </summary>
        /// <param name="sid">The user to verify.</param>
        /// <returns>True if the user has access.</returns>
        public bool HasAccess(System.Security.Principal.SecurityIdentifier sid)
        {
            // The ACL is built on each call from the in-memory list, with capacity for one entry
            // per admin.
            System.Security.AccessControl.DiscretionaryAcl acl = new System.Security.AccessControl.DiscretionaryAcl(true, true, _List.Count);
            // The same mask is granted to each admin and then requested in the check, so the check
            // passes when the user matches any allowed account SID.
            uint flags = 0x02000000;

            // add accesses to the discretionary ACL
            foreach (PTRevisionLogAdmin admin in this)
            {
                // Only account SIDs are added; group or well-known SIDs in the list never grant
                // access here.
                if (admin.SID.IsAccountSid())
                {
                    acl.AddAccess(System.Security.AccessControl.AccessControlType.Allow, admin.SID, (int)flags, System.Security.AccessControl.InheritanceFlags.None, System.Security.AccessControl.PropagationFlags.None);
                }
            }

            // run access check and return the result
            return Presentation.Security.PTAccessCheck.HasAccess(sid, acl, flags);
        }

        /// <summary>
        /// Returns an enumerator that can iterate through a collection.
        /// </summary>
        /// <returns>An <see cref="IEnumerator"/> object that can be used to iterate through the collection. </returns>
        public IEnumerator<PTRevisionLogAdmin> GetEnumerator()
        {
            return _List.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _List.GetEnumerator();
        }
    }
    #endregion
}
