/*
 * Session for the built-in admin account that counts as owner of every store, so every security
 * check in PTSession passes.
 */
using System;
using System.Data;

namespace Vision.Tiers.Presentation.Logins
{

    public class PTSystemAdminSession : PTSystemSession
    {
        public override bool IsStoreOwner(Guid storeKey)
        {
            return true;
        }

        internal PTSystemAdminSession(DataRow row, Vision.Common.Identifier id) : 
                base(row, id)
        {
        }
    }
}
