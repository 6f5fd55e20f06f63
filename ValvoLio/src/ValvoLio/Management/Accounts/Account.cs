/*
 * Holds a Windows account's SID, password and domain. It gives the SID as bytes or as its
 * DOMAIN\name, and turns stored SID bytes back into the "S-1-..." string.
 */
using System;
using System.Security.Principal;

namespace ValvoLio.Management.Accounts
{
    /// <summary>
    /// A Windows account by its SID, with the password the setup gives it.
    /// </summary>
    public class Account : IDisposable
    {
        private SecurityIdentifier _SID;
        private string _Password;
        private string _Domain;

        public Account(SecurityIdentifier sid, string password, string domain)
        {
            _SID = sid;
            _Password = password;
            _Domain = domain;
        }

        public byte[] SID
        {
            get
            {
                // The buffer is sized by BinaryLength so that GetBinaryForm fills it exactly from
                // offset 0.
                byte[] sid = new byte[_SID.BinaryLength];
                _SID.GetBinaryForm(sid, 0);
                return sid;
            }
        }

        /// <summary>
        /// DOMAIN\name of the account.
        /// </summary>
        public string AccountName
        {
            // Translate resolves the SID through Windows and throws IdentityNotMappedException
            // when it maps to no account.
            get { return _SID.Translate(typeof(NTAccount)).Value; }
        }

        public static string GetSidString(byte[] sid)
        {
            return new SecurityIdentifier(sid, 0).Value;
        }

        public void Dispose()
        {
            // Only the password is cleared; the SID and domain stay usable after Dispose.
            _Password = null;
        }
    }
}
