/*
 * Identifies a user by a Windows token and derives everything else from it through Win32 calls.
 * StringSID reads the user SID from the token, BinarySID converts that string back to bytes,
 * AccountName resolves it to DOMAIN\name, and DisplayName reads the full name through the WinNT
 * directory provider. Nothing is cached, so each property access repeats the native calls. Add
 * registers the identity as a Windows login with its SID, account name and display name.
 */
using System;
using System.DirectoryServices;
using System.Text;
using System.Security.Principal;
using System.Runtime.InteropServices;

using Vision.Common;
using Vision.Common.Storage;
using Vision.Tiers.Business;
using static WindowsSignIn.Advapi32;
using static WindowsSignIn.Kernel32;

namespace Vision.Tiers.Presentation.Logins
{

    public class PTWindowsIdentifier : Vision.Common.Identifier
    {
        private WindowsIdentity _WindowsID;

        [StructLayout(LayoutKind.Sequential)]
        private struct SID_AND_ATTRIBUTES
        {
            public IntPtr Sid;
            public Int32 Attributes;
        }

        /// <summary>
        /// Values follow the Win32 TOKEN_INFORMATION_CLASS numbering. Each unnumbered member is one
        /// more than the previous, so the order must not change.
        /// </summary>
        private enum TOKEN_INFORMATION_CLASS : int
        {
            TokenUser = 1,
            TokenGroups,
            TokenPrivileges,
            TokenOwner,
            TokenPrimaryGroup,
            TokenDefaultDacl,
            TokenSource,
            TokenType,
            TokenImpersonationLevel,
            TokenStatistics,
            TokenRestrictedSids,
            TokenSessionId,
            TokenGroupsAndPrivileges,
            TokenSessionReference,
            TokenSandBoxInert,
            TokenAuditPolicy,
            TokenOrigin,
        }

        /// <summary>
        /// Matches the layout GetTokenInformation writes for TokenUser, read back with
        /// Marshal.PtrToStructure.
        /// </summary>
        private struct TOKEN_USER
        {
            public SID_AND_ATTRIBUTES User;
        }

        #region External Methods

        /// <summary>
        /// Receives the account type from LookupAccountSid; each unnumbered member is one more than
        /// the previous.
        /// </summary>
        public enum SID_NAME_USE : uint
        {
            SidTypeUser = 1,
            SidTypeGroup,
            SidTypeDomain,
            SidTypeAlias,
            SidTypeWellKnownGroup,
            SidTypeDeletedAccount,
            SidTypeInvalid,
            SidTypeUnknown,
            SidTypeComputer,
        }

        #endregion

        public override byte[] Data
        {
            get
            {
                return this.BinarySID;
            }
        }

        public override LoginOrigin Origin
        {
            get
            {
                return LoginOrigin.Windows;
            }
        }

        #region Properties

        public string DisplayName
        {
            get
            {
                string displayName = "";
                using (DirectoryEntry x = new DirectoryEntry("WinNT://" + this.AccountName.Replace(@"\", @"/") + ",user"))
                {
                    if (x.Properties.Contains("FullName"))
                    {
                        displayName = x.Properties["FullName"].Value.ToString();
                    }
                }
                return displayName;
            }
        }

        public override string AccountName
        {
            get
            {
                string account = "";
                IntPtr pSid = IntPtr.Zero;
                bool result = ConvertStringSidToSid(this.StringSID, out pSid);
                if (result)
                {
                    UInt32 cchName = 0;
                    UInt32 cchREFName = 0;
                    char[] refdomain = null;
                    char[] name = null;
                    SID_NAME_USE SidType = 0;

                    // The first call with null buffers only reports the required sizes in
                    // characters; the second call fills arrays of those sizes.
                    LookupAccountSid(null, pSid, null, ref cchName, null, ref cchREFName, out SidType);
                    refdomain = new char[cchREFName];
                    name = new char[cchName];

                    if (LookupAccountSid(null, pSid, name, ref cchName, refdomain, ref cchREFName, out SidType) == true)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(refdomain);
                        sb.Append(@"\");
                        sb.Append(name);
                        // The arrays can hold terminating null characters, which are stripped from
                        // the joined DOMAIN\name string.
                        account = sb.ToString().Replace("\0", "");
                    }
                    // Releases the SID that ConvertStringSidToSid allocated. An empty string is
                    // returned when conversion or lookup fails.
                    LocalFree(pSid);
                }
                return account;
            }
        }

        public byte[] BinarySID
        {
            get
            {
                byte[] arrSid = null;
                IntPtr pSid = IntPtr.Zero;
                // Rebuilds the binary form from StringSID and returns null when conversion fails.
                // The native copy is freed after GetLengthSid bytes are copied out.
                bool result = ConvertStringSidToSid(this.StringSID, out pSid);
                if (result)
                {
                    Int32 LenSpace = GetLengthSid(pSid);
                    arrSid = new byte[LenSpace];
                    Marshal.Copy(pSid, arrSid, 0, LenSpace);
                    LocalFree(pSid);
                }
                return arrSid;
            }
        }

        public string StringSID
        {
            get
            {
                string strSid = "";

                Int32 tokenLength = 0;
                // The first call passes no buffer to learn the required length; the second fills a
                // buffer of that size.
                bool result = GetTokenInformation(_WindowsID.Token, TOKEN_INFORMATION_CLASS.TokenUser, IntPtr.Zero, tokenLength, out tokenLength);

                IntPtr tokenBuffer = Marshal.AllocHGlobal(tokenLength);
                result = GetTokenInformation(_WindowsID.Token, TOKEN_INFORMATION_CLASS.TokenUser, tokenBuffer, tokenLength, out tokenLength);
                if (result)
                {
                    TOKEN_USER tu = (TOKEN_USER)Marshal.PtrToStructure(tokenBuffer, typeof(TOKEN_USER));
                    IntPtr sidPtr = IntPtr.Zero;
                    result = ConvertSidToStringSid(tu.User.Sid, out sidPtr);
                    if (result)
                    {
                        strSid = Marshal.PtrToStringAuto(sidPtr);
                        LocalFree(sidPtr);
                    }
                }
                // The token buffer is freed on every path; an empty string results when either
                // call fails.
                Marshal.FreeHGlobal(tokenBuffer);
                return strSid;
            }
        }
        #endregion

        internal WindowsIdentity WindowsID
        {
            get
            {
                return _WindowsID;
            }
        }

        internal PTWindowsIdentifier()
        {
            _WindowsID = WindowsIdentity.GetCurrent();
        }

        #region Constructor

        /// <summary>
        /// A null windowsID falls back to the current Windows identity, so the identifier always
        /// has a token.
        /// </summary>
        public PTWindowsIdentifier(WindowsIdentity windowsID)
        {
            if (windowsID != null)
            {
                _WindowsID = windowsID;
            }
            else
            {
                _WindowsID = WindowsIdentity.GetCurrent();
            }
        }

        #endregion

        /// <summary>
        /// Registers a Windows login. Each argument re-runs the native lookups above, and the
        /// display name also runs the directory query.
        /// </summary>
        public ItemPrimaryKey2 Add()
        {
            BTLogin _BTLogin = new BTLogin();
            return _BTLogin.Add(this.BinarySID, LoginOrigin.Windows, this.AccountName, this.DisplayName);
        }
    }
}
