/*
 * Authenticates a domain user against the domain's controllers, checks that the user's security
 * identifier passes the admin role check, and then opens a revision log session under that
 * identifier. The constructor tries each controller in turn through Authenticate, which binds with
 * the given credentials and looks up the account's SID with an escaped LDAP filter. The opened log
 * is then shared with the revision logs created through StartNewLog and released by Dispose.
 */
using System;
using System.Text;
using System.Security.Principal;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using Vision.Tiers.Business.Logs.Revision;
using Vision.Common;
using Vision.Common.Storage;

namespace Vision.Tiers.Presentation.Log.Revision
{
    public class PTRevisionSession : IDisposable
    {
        /// <summary>
        /// Set only when the constructor authenticates against some controller; Dispose sets it
        /// back to null, after which SID returns null.
        /// </summary>
        private BTRevisionLog _Log;
        private PTRevisionStoreRequestCollection _Requests;

        public SecurityIdentifier SID
        {
            get
            {
                if (_Log == null)
                {
                    return null;
                }
                else
                {
                    return _Log.SID;
                }
            }
        }

        public PTRevisionStoreRequestCollection Requests
        {
            get
            {
                // Created and loaded on first access only, then reused for the rest of the
                // session.
                if (_Requests == null)
                {
                    _Requests = new PTRevisionStoreRequestCollection();
                    _Requests.Load();
                }
                return _Requests;
            }
        }

        internal BTRevisionLog Log
        {
            get
            {
                return _Log;
            }
        }

        public PTRevisionSession(String user, String password, String domain)
        {
            using (Domain d = Domain.GetDomain(new DirectoryContext(DirectoryContextType.Domain, domain)))
            {
                DomainControllerCollection controllers = d.DomainControllers;
                Exception e = null;
                // Controllers are tried in order, and the first one that authenticates ends the
                // loop. e is cleared for each controller, so only the last controller's failure
                // survives the loop.
                foreach (DomainController dc in controllers)
                {
                    SecurityIdentifier sid = null;
                    e = null;
                    try
                    {
                        sid = Authenticate(dc, user, password, domain);
                    }
                    catch (Exception ex)
                    {
                        e = ex;
                    }
                    if (e == null)
                    {
                        PTRevisionLogAdminCollection roles = new PTRevisionLogAdminCollection();
                        // A failed access check throws at once, without trying the remaining
                        // controllers.
                        if (!roles.HasAccess(sid))
                        {
                            throw new UnauthorizedAccessException();
                        }

                        _Log = new BTRevisionLog(sid);

                        _Log.StartSession();
                        break;
                    }
                }
                // This holds an exception only when every controller failed, and the last failure
                // is rethrown. With no controllers at all, nothing is thrown and _Log stays null.
                if (e != null)
                {
                    throw e;
                }
            }
        }

        private SecurityIdentifier Authenticate(DomainController controller, string user, string password, string domain)
        {
            SecurityIdentifier sid = null;

            using (DirectoryEntry ovDirEntry = new DirectoryEntry("LDAP://" + controller.Name + ":389",
                                                                    domain + "\\" + user,
                                                                    password,
                                                                    AuthenticationTypes.Secure | AuthenticationTypes.ReadonlyServer))
            {
                // RefreshCache forces the bind, so wrong credentials or an unreachable controller
                // raise an exception here, and the constructor counts that as a failed controller.
                ovDirEntry.RefreshCache();
                using (DirectorySearcher Searcher = new DirectorySearcher(ovDirEntry))
                {
                    Searcher.SearchScope = SearchScope.Subtree;
                    // The user name is escaped so that characters such as * or ( in it match
                    // literally instead of changing the filter.
                    Searcher.Filter = "(&(objectClass=user)(sAMAccountName=" + EscapeLdapFilterValue(user) + "))";

                    Searcher.PropertiesToLoad.Add("objectSid");

                    SearchResult sr = Searcher.FindOne();

                    // When no account matches, sid stays null and is still returned to the
                    // constructor as a successful authentication.
                    if (sr != null)
                    {
                        sid = new SecurityIdentifier((byte[])sr.Properties["objectSid"][0], 0);
                    }


                }
            }
            return sid;
        }

        /// <summary>
        /// Replaces each of the five characters that have special meaning in an LDAP filter with a
        /// backslash and its two hex digits, and copies all other characters as they are. For
        /// example, a*b becomes a\2ab. A null input returns null.
        /// </summary>
        private static String EscapeLdapFilterValue(String value)
        {
            if (value == null)
            {
                return null;
            }
            StringBuilder escaped = new StringBuilder();
            foreach (Char c in value)
            {
                switch (c)
                {
                    case '\\':
                        escaped.Append("\\5c");
                        break;
                    case '*':
                        escaped.Append("\\2a");
                        break;
                    case '(':
                        escaped.Append("\\28");
                        break;
                    case ')':
                        escaped.Append("\\29");
                        break;
                    case '\0':
                        escaped.Append("\\00");
                        break;
                    default:
                        escaped.Append(c);
                        break;
                }
            }
            return escaped.ToString();
        }

        public PTRevisionLog StartNewLog(String reason, RevisionLogEntry type)
        {
            return new PTRevisionLog(this, type, reason);
        }

        #region IDisposable Members

        public void Dispose()
        {
            // The lock, together with clearing _Log, means repeated or concurrent calls dispose
            // the log at most once.
            lock (this)
            {
                GC.SuppressFinalize(this);
                if (_Log != null)
                {
                    _Log.Dispose();
                }
                _Log = null;
            }
        }

        #endregion
    }
}
