using System;
using Vision.Tiers.Data;
using Vision.Common;
using System.Data;
using Vision.Tiers.Business.Localization;
using System.Runtime.CompilerServices;
using Vision.Common.Storage;
using System.Security.Principal;
using Vision.Common.ActiveDirectory;

namespace Vision.Tiers.Business.Logs.Revision
{
    /// <summary>
    /// This class represents a exception being thrown due to an unexpected event
    /// within this class.
    /// </summary>
    public class BTRevisionLogExcpetion : System.Exception
    {
        /// <summary>
        /// Constructor which includes a human readable message about what went wrong
        /// </summary>
        /// <param name="message"></param>
        public BTRevisionLogExcpetion(String message)
            : base(message)
        {

        }
    }
    /// <summary>
    /// This class is the revision log.  This class allows a user to add (and view) entries
    /// in the revision log.  It also provides the ability to manage change sessions and
    /// item change requests.
    /// 
    /// A change session is a grouping of entries.  When a user logs into the paf or
    /// tools application they are logged to a session.  All their actions that happen
    /// while logs into that application are stored in that session.  By default an
    /// entry is always allocated to a session.  If no session has been explicted 
    /// allocated to the instance of the revision log, one is created for you the
    /// first time a log entry is made.
    /// 
    /// All the methods are thread-safe, they can be used across appliciaiton threads without
    /// worry of corruption.
    /// 
    /// The SID property is used by items/stores in the system to associate a change
    /// request key with whatever claim the user has made to the application to 
    /// perform a task.
    /// 
    /// The SID must be passed into the constructor in order for the 
    /// functions which record requests to function.
    /// </summary>
    public class BTRevisionLog : BTBase, IDisposable
    {
        /// <summary>
        /// The SID
        /// </summary>
        private SecurityIdentifier _SID;
        /// <summary>
        /// The primary key for the current session
        /// </summary>
        private ItemPrimaryKey2 _SessionID;
        /// <summary>
        /// This flag records whether a session has been started
        /// </summary>
        private Boolean _SessionStarted;
        /// <summary>
        /// The primary key for the login that was created to start the change session
        /// </summary>
        private ItemPrimaryKey2 _LoginID;
        /// <summary>
        /// The user account this logger logs in
        /// </summary>
        private ADUser _User;

        /// <summary>
        /// The default constructor.  No SID or user is assigned by this constructor.
        /// </summary>
        public BTRevisionLog()
        {

        }
        /// <summary>
        /// This constructors allows the user to specify a user account claiming
        /// a security identifer that user should have.
        /// </summary>
        /// <param name="sid">The SID to identify this logger as holding (and the user it represents)</param>
        public BTRevisionLog(SecurityIdentifier sid)
        {
            _User = ADUser.Initalize(sid);
            _SID = sid;
        }
        /// <summary>
        /// This constructor allows the user to specify a user account claiming
        /// a security identifier that user should have.
        /// </summary>
        /// <param name="user">The user this logger should claim the SID property for and represent in the log</param>
        public BTRevisionLog(ADUser user)
        {
            _User = user;
            _SID = new SecurityIdentifier(user.ObjectSid, 0);
        }
        /// <summary>
        /// This property returns the SID that has been identified as claiming a right
        /// to change an item to this logger.
        /// </summary>
        public SecurityIdentifier SID
        {
            get
            {
                return _SID;
            }
        }

        #region destructor and dispose
        /// <summary>
        /// Default destructor.  If the instance has not been disposed properly, it will
        /// be done properly now.
        /// </summary>
        ~BTRevisionLog()
        {
            this.Dispose();
        }
        #endregion

        #region session control
        /// <summary>
        /// This method starts a new change session.  It should be called before any action causes
        /// a reivison to be made or registered.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void StartSession()
        {

            if (!_SessionStarted)
            {
                using (DTTransaction tran = new DTTransaction(ConnectionString))
                {
                    DTLogin login = new DTLogin(tran, ConnectionString);
                    login.Add(_User.ObjectSid, (Int32)LoginOrigin.PAF_Client, _User.SAMAccountName, _User.DisplayName, out _LoginID);

                    DTRevision dbLog = new DTRevision(tran, ConnectionString);
                    ItemPrimaryKey2 newID = null;
                    _SessionID = null;

                    dbLog.AddEntry(_LoginID, RevisionLogEntry.SessionStart, Localized.GetText(Localized.TextString.RevisionSessionStart), ref _SessionID, out newID);

                    tran.Commit();

                    _SessionStarted = true;
                }
            }
            else
                throw new BTRevisionLogExcpetion("There is already a session in progress");
        }
        /// <summary>
        /// This method ends a revision change session.  It essentially "closes" a session and
        /// archives it indefinatly.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void EndSession()
        {
            if (_SessionStarted)
            {
                using (DTTransaction tran = new DTTransaction(ConnectionString))
                {
                    DTRevision dbLog = new DTRevision(tran, ConnectionString);

                    ItemPrimaryKey2 newID = null;
                    dbLog.AddEntry(_LoginID, RevisionLogEntry.SessionEnd, Localized.GetText(Localized.TextString.RevisionSessionStop), ref _SessionID, out newID);

                    tran.Commit();

                    _SessionStarted = false;
                }
            }
            else
                throw new BTRevisionLogExcpetion("There is no change session currently in progress");
        }
        #endregion
        #region log writers
        /// <summary>
        /// This method makes a new entry in the table.  If there is currently no session in progress
        /// this method will call the internal StartSession method to open a session
        /// </summary>
        public ItemPrimaryKey2 AddEntry(RevisionLogEntry type,String description)
        {
            lock (this)
            {
                if (!_SessionStarted)
                    StartSession();
            }

            using (DTTransaction tran = new DTTransaction(ConnectionString))
            {
                DTRevision rev = new DTRevision(tran, base.ConnectionString);
                ItemPrimaryKey2 newID = null;

                rev.AddEntry(_LoginID, type, description, ref _SessionID, out newID);

                tran.Commit();
                return newID;
            }
        }
        /// <summary>
        /// This method allows you to write an item change request.  It is also used by the system for featchig the history of request.
        /// </summary>
        public void AddItemEntry(ItemPrimaryKey2 entryID, MessageEntryID message)
        {
            lock (this)
            {
                if (!_SessionStarted)
                    StartSession();
            }

            using (DTTransaction tran = new DTTransaction(ConnectionString))
            {
                DTRevision rev = new DTRevision(tran, base.ConnectionString);
                rev.AddItemEntry(entryID, message);
                tran.Commit();
            }
        }
        public void AddStoreEntry(ItemPrimaryKey2 entryID, ItemPrimaryKey2 storeID)
        {
            lock (this)
            {
                if (!_SessionStarted)
                    StartSession();
            }

            using (DTTransaction tran = new DTTransaction(ConnectionString))
            {
                DTRevision rev = new DTRevision(tran, base.ConnectionString);
                rev.AddStoreEntry(entryID, storeID);
                tran.Commit();
            }
        }

        #endregion
        #region the getters and setters

        public DataTable GetEntries(ItemPrimaryKey2 identifier)
        {
            DataTable res = new DataTable();
            DTRevision rt = new DTRevision(null, base.ConnectionString);

            rt.GetEntries(res, identifier);
            return res;
        }
        public DataTable GetEntries()
        {
            return GetEntries(null,null,System.DateTime.MinValue,System.DateTime.MaxValue);
        }
        public DataTable GetEntries(ItemPrimaryKey2 loginID,ItemPrimaryKey2 sessionID)
        {
            return GetEntries(loginID, sessionID, System.DateTime.MinValue, System.DateTime.MaxValue);
        }
        public DataTable GetEntries(ItemPrimaryKey2 loginID, ItemPrimaryKey2 sessionID, DateTime start, DateTime stop)
        {
            DataTable res = new DataTable();
            DTRevision rt = new DTRevision(null, base.ConnectionString);

            rt.GetEntries(res, loginID, sessionID, start, stop);
            return res;
        }
        public DataTable GetRequests(Guid chain)
        {
            DataTable res = new DataTable();
            DTRevision rt = new DTRevision(null, base.ConnectionString);

            rt.GetRequests(res, chain);
            return res;
        }
        public DataTable GetRequests()
        {
            return GetRequests(Guid.Empty);
        }

        public void DeleteRequests(Guid chain)
        {
            using (DTTransaction tran = new DTTransaction(ConnectionString))
            {
                DTRevision rev = new DTRevision(tran, base.ConnectionString);
                foreach (DataRow row in GetRequests(chain).Rows)
                    rev.DeleteRequest((Guid)row["Identifier"]);
                tran.Commit();
            }
        }
        #endregion
        #region destructor
        /// <summary>
        /// This is the standard .Net disposable interface implementation.  It is called by the
        /// destructor of this object, if the instance has not been correctly disposed already
        /// </summary>
        public void Dispose()
        {
            if (_SessionStarted)
                EndSession();

            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
