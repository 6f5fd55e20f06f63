/*
 * Holds one binary SID together with the account name and login origin it belongs to. It is built
 * either from explicit values or from a stored login row. InitCollection turns a collection of raw
 * SIDs into identifiers that all share one account name and origin.
 */
using System;
using System.Data;
using Vision.Common.Storage;
using System.Collections;

namespace Vision.Tiers.Presentation.Logins
{

    public class PTSID : Vision.Common.Identifier
    {
        private byte[] _SID;
        private LoginOrigin _Origin;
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
                return _SID;
            }
        }

        public override LoginOrigin Origin
        {
            get
            {
                return this._Origin;
            }
        }

        internal PTSID(byte[] sid, string accountName, LoginOrigin origin)
        {
            this._SID = sid;
            this._AccountName = accountName;
            this._Origin = origin;
        }

        internal PTSID(DataRow row)
        {
            // DBNull columns map to null data, an empty account name and origin 0.
            this._SID = row["Data"] != DBNull.Value ? (byte[])row["Data"] : null;
            this._AccountName = row["AccountName"] != DBNull.Value ? (string)row["AccountName"] : "";
            this._Origin = (LoginOrigin)(row["Origin"] != DBNull.Value ? Convert.ToInt32(row["Origin"]) : 0);
        }

        internal static PTSID[] InitCollection(ICollection binarySids, string account, LoginOrigin origin)
        {
            ArrayList alSids = new ArrayList();

            // Every element must be a byte array or the cast throws InvalidCastException; an empty
            // collection yields an empty array.
            foreach (byte[] sid in binarySids)
            {
                PTSID s = new PTSID(sid, account, origin);
                alSids.Add(s);
            }

            return (PTSID[])alSids.ToArray(typeof(PTSID));
        }
    }
}
