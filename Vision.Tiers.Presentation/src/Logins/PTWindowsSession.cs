/*
 * Windows-user session that decides store ownership by opening the store through operating-system
 * access checks instead of the inherited store lists. OpenStore first tests whether the user's
 * token matches any SID registered as a participant of the store. Failing that, it tries a lookup
 * by the account's SID, and then the mailbox security descriptor of the store's main Windows
 * login. It returns null rather than throwing when access is refused or a fallback step fails.
 */
using System;
using System.Data;

using Vision.Common;
using Vision.Common.Identifiers;
using Vision.Common.Storage;
using Vision.Tiers.Presentation.Attachments;
using Vision.Tiers.Presentation.Searches;
using Vision.Tiers.Presentation.Stores;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Business;

using Microsoft.Win32.Security;

namespace Vision.Tiers.Presentation.Logins
{
    public class PTWindowsSession : PTSession
    {
        internal PTWindowsSession(DataRow row, Vision.Common.Identifier id)
            : base(row, id)
        {
        }

        /// <summary>
        /// Ownership means OpenStore succeeds, so every security check in PTSession runs the full
        /// access evaluation.
        /// </summary>
        public override bool IsStoreOwner(Guid storeKey)
        {
            if (OpenStore(storeKey) != null)
                return true;

            return false;
        }

        internal override PTStore OpenStore(Guid storeKey)
        {
            PTStore store = null;
            bool hasAccess = false;

            // An empty key or a non-Windows identity yields null without any lookup.
            if (storeKey != Guid.Empty && (this.Identity as PTWindowsIdentifier) != null)
            {
                PTWindowsIdentifier wID = this.Identity as PTWindowsIdentifier;
                using (BTStore _BTStore = new BTStore(true))
                {
                    BTLogin _BTLogin = new BTLogin();
                    DataTable participantsSids = _BTLogin.Get(storeKey);

                    // Builds a DACL granting READ_CONTROL to each participant SID; rows whose data
                    // is not a valid SID are skipped.
                    Dacl dacl = new Dacl();
                    STANDARD_RIGHTS accessType = STANDARD_RIGHTS.READ_CONTROL;

                    foreach (DataRow row in participantsSids.Rows)
                    {
                        try
                        {
                            Sid sid = new Sid((byte[])row["Data"]);
                            AceAccessAllowed ace = new AceAccessAllowed(sid, (AccessType)accessType, AceFlags.INHERITED_ACE);
                            dacl.AddAce(ace);
                        }
                        catch
                        {
                        }
                    }

                    // With no valid participants the check is skipped and access stays false.
                    // Otherwise the check runs against the user's token, so a match on any SID in
                    // the token, including group SIDs, grants access; owner and group come from
                    // the process user.
                    if (dacl.AceCount > 0)
                    {
                        using (SecurityDescriptor sd = new SecurityDescriptor())
                        {
                            using (ProcessUser pu = ProcessUser.New())
                            {
                                sd.SetOwner(pu.Owner);
                                sd.SetGroup(pu.PrimaryGroup);
                                sd.SetDacl(dacl);

                                hasAccess = Microsoft.Win32.Security.Access.HasAccess(sd.Ptr, (uint)accessType, wID.WindowsID.Token);
                            }
                        }
                    }

                    if (hasAccess)
                    {
                        // Only the first row of the store table is used.
                        DataTable t = _BTStore.GetStore(storeKey);
                        store = PTStore.Initialize(this, t.Rows[0]);
                    }
                    else
                    {
                        try
                        {
                            // Fallback: look up the store by the SID that LookUpAccountName
                            // returns, asking for null instead of an exception.
                            LookUpAccountName l = new LookUpAccountName(wID);

                            if (l.Succes)
                            {
                                store = base.OpenStore(storeKey, l.Data, false);

                                if (store == null)
                                {
                                    using (BTStore bs = new BTStore(true))
                                    {
                                        DataRow mainStore = bs.GetMainLogin(storeKey);
                                        if (mainStore != null)
                                        {
                                            // The store's main login row is read as a PTSID, and
                                            // only a Windows origin leads to the directory lookup
                                            // of its mailbox security descriptor.
                                            PTSID pt = new PTSID(mainStore);

                                            if (pt.Origin == LoginOrigin.Windows)
                                            {
                                                Vision.Common.ActiveDirectory.ADUser user = Vision.Common.ActiveDirectory.ADUser.Initalize(pt.Data);
                                                byte[] arrMailboxSd = user.ExchangeMailboxSD;
                                                SecurityDescriptor sdMailbox = SecurityDescriptor.GetBinarySecurity(arrMailboxSd, SECURITY_INFORMATION.DACL_SECURITY_INFORMATION);

                                                try
                                                {
                                                    hasAccess = Microsoft.Win32.Security.Access.HasAccess(sdMailbox.Ptr, 1, wID.WindowsID.Token);

                                                    if (hasAccess)
                                                    {
                                                        DataTable t = _BTStore.GetStore(storeKey);
                                                        store = PTStore.Initialize(this, t.Rows[0]);
                                                    }
                                                }
                                                finally
                                                {
                                                    // The descriptor is disposed whether or not the
                                                    // check succeeds; any exception in this fallback
                                                    // path leaves store null.
                                                    if (sdMailbox != null) sdMailbox.Dispose();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            return store;
        }
    }
}
