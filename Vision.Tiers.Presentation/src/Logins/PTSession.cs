/*
 * Represents a logged-in user as a login row, possibly null, plus an identifier; row-backed
 * properties fall back to the identifier when the row lacks a value. Static Login methods build a
 * Windows session from a Windows identity, or a system admin session for the local admin account
 * after checking a decrypted stored password. With security requested, the Open methods grant
 * access when the virtual IsStoreOwner says the item's store belongs to the session, or otherwise,
 * for private stores and Windows identities only, when a security-descriptor check allows read.
 * Failures throw, except in OpenMessages, which records a status per identifier.
 */
using System;
using System.Data;
using System.Security.Principal;
using Microsoft.Win32.Security;

using Vision.Common;
using Vision.Common.Storage;
using Vision.Common.Identifiers;
using Vision.Common.ActiveDirectory;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation.Stores;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Searches;

namespace Vision.Tiers.Presentation.Logins
{
    public abstract class PTSession : PTRow
    {
        /// <summary>
        /// Identity the session acts as. It is used for fallback names, login lookup, access
        /// logging and security checks; logging and the descriptor check only apply when it is a
        /// PTWindowsIdentifier.
        /// </summary>
        private Identifier _ID;

        internal LoginOrigin Origin
        {
            get
            {
                // With no row or a null Origin column the session counts as a System login.
                if (base.Row != null && base.Row["Origin"] != DBNull.Value)
                    return (LoginOrigin)Convert.ToInt32(base.Row["Origin"]);
                return LoginOrigin.System;
            }
        }

        internal ItemPrimaryKey2 LoginID
        {
            get
            {
                // Prefers the Identifier column of the row. Otherwise the login is looked up by
                // identity on every access, and null results when no login record exists.
                if (this.Row != null && this.Row["Identifier"] != DBNull.Value)
                {
                    return new ItemPrimaryKey2((Int32)this.Row["Identifier"]);
                }
                else
                {
                    BTLogin bTLogin = new BTLogin();
                    DataRow dr = bTLogin.Get(this._ID as Identifier);

                    if (dr != null)
                    {
                        return new ItemPrimaryKey2((Int32)dr["Identifier"]);
                    }
                }
                return null;
            }
        }

        public string DisplayName
        {
            get
            {
                // DisplayName and AccountName fall back to the identifier's AccountName, which for
                // a Windows identity resolves the SID through the operating system on every call.
                if (this.Row != null && this.Row["DisplayName"] != DBNull.Value)
                {
                    return this.Row["DisplayName"].ToString();
                }
                else
                {
                    return _ID.AccountName;
                }
            }
        }

        public string AccountName
        {
            get
            {
                if (this.Row != null && this.Row["AccountName"] != DBNull.Value)
                {
                    return this.Row["AccountName"].ToString();
                }
                else
                {
                    return _ID.AccountName;
                }
            }
        }

        public virtual PTStores Stores
        {
            get
            {
                // A new wrapper is built on every access, so each IsStoreOwner call enumerates the
                // stores afresh.
                return new PTStores(this);
            }
        }

        public virtual PTExternalAssociatedStores ExternalAssociatedStores
        {
            get
            {
                return new PTExternalAssociatedStores(this);
            }
        }

        internal Identifier Identity
        {
            get
            {
                return this._ID;
            }
        }

        /// <summary>
        /// The row may be null, as Login(WindowsIdentity) passes; the row-backed properties above
        /// handle that case.
        /// </summary>
        internal PTSession(DataRow row, Identifier id) : 
                base(row)
        {
            this._ID = id;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj is PTWindowsIdentifier && this._ID is PTWindowsIdentifier)
            {
                PTWindowsIdentifier wid = (PTWindowsIdentifier)obj;
                PTWindowsIdentifier wid2 = this._ID as PTWindowsIdentifier;
                return wid.StringSID.Equals(wid2.StringSID);
            }
            return false;
        }

        /// <summary>
        /// Linear search: own stores first, then external associated stores, stopping at the first
        /// key match; false when neither contains storeKey. Subclasses replace this rule.
        /// </summary>
        public virtual bool IsStoreOwner(Guid storeKey)
        {
            bool result = false;
            foreach (PTStore store1 in this.Stores)
            {
                Guid store1Key = store1.Key;
                if (store1Key.Equals(storeKey))
                {
                    result = true;
                    break;
                }
            }
            if (!result)
            {
                foreach (PTStore store in this.ExternalAssociatedStores)
                {
                    if (store.Key.Equals(storeKey))
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        internal virtual PTStore OpenStore(Guid storeKey)
        {
            // Looks up the store through this session's login ID and throws when the login has no
            // such store.
            BTLogin login = new BTLogin();
            DataRow row = login.GetStore(this.LoginID, storeKey);
            if (row != null)
            {
                return PTStore.Initialize(this, row);
            }
            else
            {
                throw new Exception("Not Found");
            }
        }

        /// <summary>
        /// Looks up the store by key and binary SID through the business tier. Only the first
        /// matching row is used, and throwErr chooses between an exception and null when nothing
        /// matches.
        /// </summary>
        internal virtual PTStore OpenStore(Guid storeKey, byte[] sid, bool throwErr)
        {
            BTStore _BTStore = new BTStore(true);

            DataTable table = _BTStore.GetStore(storeKey, sid);
            if (table.Rows.Count > 0)
            {
                return PTStore.Initialize(this, table.Rows[0]);
            }
            else
            {
                if (throwErr)
                {
                    throw new Exception("Not Found");
                }
                return (PTStore)null;
            }
        }
        /// <summary>
        /// Fetches the attachment from all store sources and uses only the first row; throws when
        /// none is found.
        /// </summary>
        public PTAttachment OpenAttachment(AttachmentShortTermIdentifier entryID, bool withSecurity)
        {
            PTAttachment attachment = null;
            BTAttachment bTAttachment = new BTAttachment(true);
            DataTable dt = bTAttachment.GetAttachment(entryID, StoreSource.All);
            if (dt.Rows.Count > 0)
            {
                attachment = PTAttachment.Initialize(dt.Rows[0], new PTValueCache());

                if(withSecurity)
                {
                    // Logging happens before the access check, so attempts by Windows identities
                    // are logged even when access is then refused.
                    if (this._ID as PTWindowsIdentifier != null)
                    {
                        PTStore.WriteLog(StoreLogEntryType.OpenAttachment, attachment.EntryID, this._ID as PTWindowsIdentifier, attachment.StoreIdentifier);
                    }
                    // IsStoreOwner is virtual: an admin session always passes, and a Windows
                    // session checks store access through the operating system.
                    bool isOwnerOfStore = this.IsStoreOwner(attachment.StoreKey);

                    if (!isOwnerOfStore)
                    {
                        StoreSource source = attachment.StoreOrigin;

                        // Only private stores get the security-descriptor read check; for any
                        // other origin, or a non-Windows identity, a non-owner is refused.
                        if (source == StoreSource.Private)
                        {
                            if (this._ID as PTWindowsIdentifier != null)
                            {
                                PTSDSecurityCheckCache cache = new PTSDSecurityCheckCache(this._ID as PTWindowsIdentifier);
                                isOwnerOfStore = cache.CanRead(attachment);
                            }
                        }
                    }

                    if(!isOwnerOfStore)
                    {
                        throw new Exception("No access.");
                    }
                }
            }
            else
            {
                throw new Exception("Attachment not found.");
            }

            return attachment;
        }

        /// <summary>
        /// Same flow as the short-term identifier overload, keyed by a full attachment entry ID.
        /// </summary>
        public PTAttachment OpenAttachment(AttachmentEntryID entryID, bool withSecurity)
        {
            PTAttachment attachment = null;
            BTAttachment bTAttachment = new BTAttachment(true);
            DataTable dt = bTAttachment.GetAttachment(entryID, StoreSource.All);
            if (dt.Rows.Count > 0)
            {
                attachment = PTAttachment.Initialize(dt.Rows[0], new PTValueCache());

                if (withSecurity)
                {
                    if (this._ID as PTWindowsIdentifier != null)
                    {
                        PTStore.WriteLog(StoreLogEntryType.OpenAttachment, attachment.EntryID, this._ID as PTWindowsIdentifier, attachment.StoreIdentifier);
                    }
                    bool isOwnerOfStore = this.IsStoreOwner(attachment.StoreKey);

                    if (!isOwnerOfStore)
                    {
                        StoreSource source = attachment.StoreOrigin;

                        if (source == StoreSource.Private)
                        {
                            if (this._ID as PTWindowsIdentifier != null)
                            {
                                PTSDSecurityCheckCache cache = new PTSDSecurityCheckCache(this._ID as PTWindowsIdentifier);
                                isOwnerOfStore = cache.CanRead(attachment);
                            }
                        }
                    }

                    if (!isOwnerOfStore)
                    {
                        throw new Exception("No access.");
                    }
                }
            }
            else
            {
                throw new Exception("Attachment not found.");
            }
            return attachment;
        }

        /// <summary>
        /// Opens a batch without throwing per item. Each identifier gets one status, in input
        /// order: the message, a No access error carrying the subject, or a Message not found error
        /// with an empty subject. One security cache is shared across the whole batch, and no
        /// access log entries are written.
        /// </summary>
        public PTMessageOpenStatusCollection OpenMessages(MessageShortTermIdentifier[] identifiers, bool withSecurity)
        {
            PTMessageOpenStatusCollection oscol = new PTMessageOpenStatusCollection();
            PTSDSecurityCheckCache cache = new PTSDSecurityCheckCache(this._ID as PTWindowsIdentifier);

            BTMessage _BTMessage = new BTMessage(true);

            foreach (MessageShortTermIdentifier id in identifiers)
            {
                PTMessage message = null;
                DataTable t = _BTMessage.GetMessage(id, StoreSource.All);

                if (t.Rows.Count > 0)
                {
                    message = PTMessage.Initialize(t.Rows[0]);
                    if (withSecurity)
                    {
                        bool isOwnerOfStore = this.IsStoreOwner(message.StoreKey);

                        if (!isOwnerOfStore)
                        {
                            StoreSource source = message.StoreOrigin;
                            if (source == StoreSource.Private)
                            {
                                if (this._ID as PTWindowsIdentifier != null)
                                {
                                    isOwnerOfStore = cache.CanRead(message);
                                }
                            }
                        }
                        if(!isOwnerOfStore)
                        {
                            PTMessageOpenStatus status1 = new PTMessageOpenStatus(id, new Exception("No access."), message.Subject);
                            oscol.Add(status1);
                            // Skips the success status so a refused message appears only once in
                            // the collection.
                            continue;
                        }
                    }
                    PTMessageOpenStatus status = new PTMessageOpenStatus(id, message);
                    oscol.Add(status);
                }
                else
                {
                    PTMessageOpenStatus status = new PTMessageOpenStatus(id, new Exception("Message not found."), "");
                    oscol.Add(status);
                }
            }
            return oscol;
        }

        /// <summary>
        /// Shortcut that always writes the open-message log entry.
        /// </summary>
        public PTMessage OpenMessage(MessageShortTermIdentifier entryID, bool withSecurity)
        {
            return this.OpenMessage(entryID, withSecurity, true);
        }

        public PTMessage OpenMessage(MessageShortTermIdentifier entryID, bool withSecurity, bool logEntry)
        {
            PTMessage message = null;
            BTMessage _BTMessage = new BTMessage(true);

            DataTable t = _BTMessage.GetMessage(entryID, StoreSource.All);

            if (t.Rows.Count > 0)
            {
                message = PTMessage.Initialize(t.Rows[0]);

                if (withSecurity)
                {
                    if (this._ID as PTWindowsIdentifier != null)
                    {
                        // logEntry false opens the message without writing a store log entry; the
                        // access check still runs.
                        if (logEntry)
                        {
                            PTStore.WriteLog(StoreLogEntryType.OpenMessage, message.EntryID, this._ID as PTWindowsIdentifier, message.StoreIdentifier);
                        }
                    }
                    bool isOwnerOfStore = this.IsStoreOwner(message.StoreKey);

                    if (!isOwnerOfStore)
                    {
                        StoreSource source = message.StoreOrigin;
                        if (source == StoreSource.Private)
                        {
                            if (this._ID as PTWindowsIdentifier != null)
                            {
                                PTSDSecurityCheckCache cache = new PTSDSecurityCheckCache(this._ID as PTWindowsIdentifier);
                                isOwnerOfStore = cache.CanRead(message);
                            }
                        }
                    }

                    if(!isOwnerOfStore)
                    {
                        throw new Exception("No access.");
                    }
                }
            }
            else
            {
                throw new Exception("Message not found.");
            }
            return message;
        }
        /// <summary>
        /// Full entry ID variant; it behaves like the short-term overloads and logs by default.
        /// </summary>
        public PTMessage OpenMessage(MessageEntryID entryID, bool withSecurity)
        {
            return this.OpenMessage(entryID, withSecurity, true);
        }

        public PTMessage OpenMessage(MessageEntryID entryID, bool withSecurity, bool logEntry)
        {
            PTMessage message = null;
            BTMessage _BTMessage = new BTMessage(true);
            DataTable t = _BTMessage.GetMessage(entryID, StoreSource.All);

            if (t.Rows.Count > 0)
            {
                message = PTMessage.Initialize(t.Rows[0]);
                
                if (withSecurity)
                {
                    if (this._ID as PTWindowsIdentifier != null)
                    {
                        if (logEntry)
                        {
                            PTStore.WriteLog(StoreLogEntryType.OpenMessage, message.EntryID, this._ID as PTWindowsIdentifier, message.StoreIdentifier);
                        }
                    }
                    bool isOwnerOfStore = this.IsStoreOwner(message.StoreKey);

                    if (!isOwnerOfStore)
                    {
                        StoreSource source = message.StoreOrigin;
                        if (source == StoreSource.Private)
                        {
                            if (this._ID as PTWindowsIdentifier != null)
                            {
                                PTSDSecurityCheckCache cache = new PTSDSecurityCheckCache(this._ID as PTWindowsIdentifier);
                                isOwnerOfStore = cache.CanRead(message);
                            }
                        }
                    }

                    if(!isOwnerOfStore)
                    {
                        throw new Exception("No access.");
                    }
                }
            }
            else
            {
                throw new Exception("Message not found.");
            }
            return message;
        }
        /// <summary>
        /// Creates a Windows session with no login row; a null windowsID means the current Windows
        /// identity, via the PTWindowsIdentifier constructor.
        /// </summary>
        public static PTSession Login(WindowsIdentity windowsID)
        {
            PTWindowsIdentifier wid = new PTWindowsIdentifier(windowsID);
            return new PTWindowsSession(null, wid);
        }

        private static DataRow GetLoginRow(PTWindowsIdentifier id, out ADUser adUser)
        {
            adUser = null;
            try
            {
                adUser = ADUser.Initalize(id.BinarySID);
            }
            catch
            {
            }

            BTLogin _BTLogin = new BTLogin();
            DataRow rdr = _BTLogin.Get(id);

            if (rdr == null && adUser != null)
            {
                foreach (PTSID sid in PTSID.InitCollection(adUser.SIDHistory, id.AccountName, id.Origin))
                {
                    rdr = _BTLogin.Get(sid);
                    if (rdr != null)
                    {
                        break;
                    }
                }
            }
            return rdr;
        }

        /// <summary>
        /// Logs in as the current Windows identity.
        /// </summary>
        public static PTSession Login()
        {
            return PTSession.Login(WindowsIdentity.GetCurrent());
        }

        /// <summary>
        /// Password login for local accounts only. A domain-qualified name throws
        /// NotImplementedException.
        /// </summary>
        public static PTSession Login(string accountName, string password)
        {
            PTSession session = null;
            BTLogin _BTLogin = new BTLogin();

            // A name counts as local when it starts with .\ or has no backslash. TrimStart removes
            // any leading run of '.' and '\' characters, so .\admin is looked up as admin.
            if (accountName.StartsWith(@".\") || accountName.IndexOf(@"\") == -1)
            {
                // local
                DataRow row = _BTLogin.GetInternal(accountName.TrimStart(@".\".ToCharArray()), password);
                
                if (row != null)
                {
                    // The stored Data column is decrypted, read as UTF-8 and compared to the
                    // password ordinally and case-sensitively. A mismatch, a missing row or a
                    // non-admin account all throw the same Login failure message.
                    byte[] decrypted = BTBase.Decrypt((byte[])row["Data"]);
                    string decryptedString = System.Text.Encoding.UTF8.GetString(decrypted);
                    if (string.Equals(decryptedString, password))
                    {
                        // Only an account name that lowercases to exactly admin gets a session: a
                        // PTSystemAdminSession, which owns every store.
                        if (accountName.ToLower() == "admin")
                        {
                            PTSystemIdentifier sid = new PTSystemIdentifier(accountName);
                            session = new PTSystemAdminSession(row, sid);
                        }
                        else
                        {
                            throw new Exception("Login failure.");
                        }
                    }
                    else
                    {
                        throw new Exception("Login failure.");
                    }
                }
                else
                {
                    throw new Exception("Login failure.");
                }
            }
            else
            {
                throw new NotImplementedException("Impersonation not implemented yet");
            }
            return session;
        }

        /// <summary>
        /// Uses DisplayName, so it may fall back to the identifier's account name.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}
