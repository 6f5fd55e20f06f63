using Vision.Common;
using Vision.Common.Storage;
using Vision.Tiers.Business;

namespace Vision.Exchange.Archiving
{
    /// <summary>
    /// Process-wide singleton that serializes every store and login change made through the
    /// business tier.
    /// </summary>
    public class MultiPurpose
    {
        // a static reference to this singleton
        private static MultiPurpose _Instance = null;

        // because this is a singleton we need an object that we can lock on that will allow access only
		// to one thread
		private static readonly object _LockCheck = new object();

        public static MultiPurpose Instance()
		{
            // Creation happens inside the lock, so concurrent first calls still produce only one
            // instance.
            lock(_LockCheck)
            {
                if(_Instance == null)
                {
                    _Instance = new MultiPurpose();
                }
                return _Instance;
            }
		}

        /// <summary>  private constructor for the singleton </summary>
        private MultiPurpose()
        { }

        /// <summary>
        /// Registers a new archival store and login
        /// </summary>
        /// <param name="sid">bytestrin containing the store's unique identifier </param>
        /// <param name="origin">Whether this login origins from Exchange or some other store source</param>
        /// <param name="loginUserName">The name used for this login</param>
        /// <param name="loginDisplayName">The name displayed for this login</param>
        /// <param name="mailBoxGUID">raw 16 byte GUID as a byte array</param>
        /// <param name="identifier">The primary key of the store inserted</param>
        public void AddStore(byte[] sid, LoginOrigin origin, string loginUserName, string loginDisplayName, byte[] mailBoxGUID, out ItemPrimaryKey2 identifier)
        {            
            // Passes null for the record key and owner entry ID, so stores added through this
            // overload carry neither.
            AddStore(sid, origin, loginUserName, loginDisplayName, mailBoxGUID, null, null, out identifier);
        }

        public void AddStore(byte[] sid, LoginOrigin origin, string loginUserName, string loginDisplayName, byte[] mailBoxGUID, byte[] recordKey, byte[] ownerEntryID, out ItemPrimaryKey2 identifier)
        {
            // Shares the lock that guards instance creation, so only one store or login change
            // runs at a time in this process, and it also waits on any call to Instance().
            lock(_LockCheck)
            {
                using (BTStore btstore = new BTStore())
                {
                    // Origin is always written as Exchange, source as Imported and association as
                    // Sender, whatever origin the caller passes.
                    btstore.AddExchangeStore(sid, LoginOrigin.Exchange, loginUserName, loginDisplayName, mailBoxGUID, recordKey, ownerEntryID, StoreSource.Imported, LoginAssociation.Sender, out identifier);
                    // The commit runs before the store object is disposed. If AddExchangeStore
                    // throws, the commit is skipped and the identifier is left unassigned.
                    btstore.Commit();
                }
            }
        }

        /// <summary>
        /// Maps an additional set of login independent credentials to the specified store ID
        /// </summary>
        /// <param name="storeID">storeID to assign new credentials to</param>
        /// <param name="sid">a unique stream representing the additional credentials</param>
        /// <param name="origin">The origin of the additional crentials</param>
        /// <param name="loginUserName">The user name to associate with the new login</param>
        /// <param name="loginDisplayName">The display name to associate with the new login</param>
        /// <param name="association">whether to use this login for the sender or recipient</param>
        public void AddLogin(ItemPrimaryKey2 storeID, byte[] sid, LoginOrigin origin, string loginUserName, string loginDisplayName, LoginAssociation association) 
        {
            lock(_LockCheck)
            {
                using (BTStore btstore = new BTStore())
                {
                    // The login is always written with origin Exchange, so the origin parameter
                    // does not affect what is stored.
                    btstore.AddLogin(storeID, sid, LoginOrigin.Exchange, loginUserName, loginDisplayName, association);
                    btstore.Commit();
                }
            }
        }

        /// <summary>
        /// Removes the login associated with the LoginAssociation 'association'
        /// </summary>
        /// <param name="storeID">The ID of the store whose login is going to be removed</param>
        /// <param name="association">The login to remove</param>
        public void RemoveLogin(ItemPrimaryKey2 storeID, LoginAssociation association)
        {
            lock(_LockCheck)
            {
                using (BTStore btstore = new BTStore())
                {
                    // The login is chosen by store and association, so each store holds at most
                    // one login per association for this call to remove.
                    btstore.RemoveLogin(storeID, association);
                    btstore.Commit();
                }
            }
        }
    }
}
