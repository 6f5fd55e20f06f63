/*
 * Imports a batch of Exchange mailbox items into the archive and returns short-term identifiers
 * for the archived messages. A static constructor reads the archive server name and port from
 * configuration and registers the ADHocImports type with a remoting client before the first
 * Importer is used. Import impersonates the supplied user while each item's source key is passed
 * to the import object, checking Cancelled between items. It then reverts and looks up the
 * archived entries to build identifiers with the import's store key. Cancelled asks the canceller
 * about this session, switching back to the identity that constructed the Importer when the thread
 * runs as someone else.
 */
using System;
using System.Collections.Generic;
using Vision.Common;
using Vision.Common.Identifiers;
using Vision.Common.Remoting;
using Vision.Tiers.Business;
using IConfiguration = Vision.Common.IConfiguration;
using System.Security.Principal;
using Vision.Remoting;
using Vision.Common.Storage;
using System.Data;
using ValvoLio.Exchange.Archive;

namespace ValvoLio.Exchange.ADHocImports
{
    public class Importer : ICancelRequest
    {
        /// <summary>
        /// Identity of the thread that created the Importer, so Cancelled can run as it while
        /// Import is impersonating another user.
        /// </summary>
        private WindowsIdentity _ThreadOwner = null;
        private IPrincipal _User = null;
        private Guid _SessionID;
        private ICancelled _Canceller = null;
        public Guid SessionID { get { return _SessionID; } }

        static Importer()
        {
            // register remote class
            using (BTConfiguration objCfg = new BTConfiguration(true))
            {
                string sServerName = objCfg.GetTagValue(Server_Tags.ARCHIVE_SERVER_NAME);
                objCfg.GetTagValue(Server_Tags.ARCHIVE_SERVICE_REMOTING_NAME);
                // The port stays 8085 if reading or converting the configured value throws.
                int portNo = 8085; try { portNo = System.Convert.ToInt32(objCfg.GetTagValue(Server_Tags.ARCHIVE_SERVICE_PORT_NO)); }
                catch { }

                Vision.Remoting.Client clt = new Vision.Remoting.Client();
                clt.RegisterObject(typeof(ADHocImports), sServerName, portNo);
            } // using
        } // static

        public Importer(Guid sessionID, ICancelled cancelled, IPrincipal user)
        {
            _SessionID = sessionID;
            _Canceller = cancelled;
            _User = user;
            _ThreadOwner = WindowsIdentity.GetCurrent();
        }

        public MessageShortTermIdentifier[] Import(ExchangeMailBoxAdHocImport adhocItems, Vision.Common.IConfiguration config)
        {
            int i; List<MessageShortTermIdentifier> mids = new List<MessageShortTermIdentifier>();
            System.Security.Principal.WindowsImpersonationContext impersonation = null;
            try
            {
                using (IAdHocItemImport import = new ADHocImports())
                {
                    // duplicate the current user, and set the principal name to the remote user...
                    WindowsIdentity id = (System.Security.Principal.WindowsIdentity)((System.Security.Principal.WindowsPrincipal)_User).Identity;

                    List<MessageEntryID> archivedItems = new List<MessageEntryID>();
                    using (impersonation = id.Impersonate())
                    {
                        import.Initialize(adhocItems.MailBox, adhocItems.FolderSourceKey);
                        foreach (ExchangeItemAdHocImport adhocItem in adhocItems.Items)
                        {
                            // Cancelling stops further imports, but items already archived are
                            // still converted and returned below.
                            if (Cancelled()) break;
                            // Items for which the import returns null are left out of the result.
                            MessageEntryID mid = import.Import(adhocItem.SourceKey); if (mid != null) archivedItems.Add(mid);
                        } // foreach
                        impersonation.Undo();
                    }; impersonation = null;

                    using (BTMessage bt = new BTMessage(true))
                    {
                        DataTable dt = bt.GetMessages(archivedItems.ToArray(), StoreSource.NotSet);

                        // convert into shortTerm MID's...
                        DataRowCollection rows = dt.Rows;
                        Guid storeKey = import.StoreKey;
                        for (i = 0; i < rows.Count; i++)
                        {
                            // Each row's Identifier is paired with the import's single store key,
                            // so a row with Identifier 42 yields a short-term identifier for
                            // message 42 in that store.
                            mids.Add(MessageShortTermIdentifier.Construct(System.Convert.ToInt64(rows[i]["Identifier"]), storeKey));
                        } // for
                    } // using
                } // using
            }
            catch (Exception e)
            {
                System.Diagnostics.Debug.Print(e.Message);
                throw;
            }
            finally { if (impersonation != null) { impersonation.Undo(); impersonation.Dispose(); } }
            

            return mids.ToArray();
        } // Import
        public bool Cancelled()
        {
            // A SID mismatch means Import's impersonation is active, so the check runs as the
            // original owner and reverts afterward.
            if (_ThreadOwner.User.CompareTo(WindowsIdentity.GetCurrent().User) != 0)
                using (System.Security.Principal.WindowsImpersonationContext ctx = _ThreadOwner.Impersonate())
                {
                    try { return _Canceller.Cancelled(_SessionID); }
                    catch { throw; }
                    finally { ctx.Undo(); }
                }
            return _Canceller.Cancelled(_SessionID);
        }
    } // class
} // namespace
