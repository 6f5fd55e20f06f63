/*
 * Identifier for internal system accounts such as the local admin login. It carries only an
 * account name, has no SID data because Data is null, and always reports the System origin.
 */
using Vision.Common.Storage;
using Vision.Common;

namespace Vision.Tiers.Presentation.Logins
{
    public class PTSystemIdentifier : Vision.Common.Identifier
    {
        private string _AccountName = "";

        public override string AccountName
        {
            get
            {
                return _AccountName;
            }
        }

        public override byte[] Data
        {
            get
            {
                return null;
            }
        }

        public override LoginOrigin Origin
        {
            get
            {
                return LoginOrigin.System;
            }
        }

        internal PTSystemIdentifier(string accountName)
        {
            _AccountName = accountName;
        }
    }
}
