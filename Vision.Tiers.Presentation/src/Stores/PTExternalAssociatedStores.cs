/*
 * Lists the stores linked to the session's login as Exchange delegates. FillBuffer replaces the
 * inherited Cache with an enumerator over the business-tier result table, and disposes the BTStore
 * once the cache is built.
 */
using Vision.Common.Storage;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation.Logins;


namespace Vision.Tiers.Presentation.Stores
{
    /// <summary>
    /// Presentation tier external associated stores class.
    /// </summary>
	public class PTExternalAssociatedStores : PTStores
    {
        #region | Constructors |
        public PTExternalAssociatedStores(PTSession login) : base(login)
        {
        }
        #endregion

        #region | Methods |
        internal override void FillBuffer()
        {
            using (BTStore store = new BTStore(true))
            {
				// Without a LoginID there is nothing to query, so an empty DataTable keeps Cache
				// usable, with zero rows instead of null.
				if (Login.LoginID != null)
					Cache = new PTTableEnumurator(store.GetAssociatedStores(Login.LoginID, LoginAssociation.ExchangeDelegate));
				else
					Cache = new PTTableEnumurator(new System.Data.DataTable());
            }
        }
        #endregion
    }
}
