/*
 * Wraps one login DataRow and exposes its Origin, Data, DisplayName and AccountName columns. A
 * DBNull column is replaced by a default (0, an empty array or ""), so callers never receive
 * DBNull.
 */
using System;
using System.Data;
using Vision.Common.Storage;
using Vision.Common.IO;

namespace Vision.Tiers.Presentation.Logins
{
    public class PTLogin: PTRow
    {
        internal LoginOrigin Origin {
            get {
                // Stored as a number and converted to LoginOrigin; DBNull yields the enum value 0.
                if (Row["Origin"] != DBNull.Value) {
                    return (LoginOrigin)Convert.ToInt32(Row["Origin"]);
                }
                return 0;
            }
        }
        internal byte[] LoginID {
            get {
                // The raw Data bytes, the same column the details form reads as a binary SID.
                if (Row["Data"] != DBNull.Value) {
                    return (byte[])Row["Data"];
                }
                return new byte[0];
            }
        }
        public string DisplayName {
            get {
                if (Row["DisplayName"] != DBNull.Value) {
                    return Row["DisplayName"].ToString();
                }
                return "";
            }
        }
        public string AccountName {
            get {
                if (Row["AccountName"] != DBNull.Value) {
                    return Row["AccountName"].ToString();
                }
                return "";
            }
        }
        internal PTLogin(DataRow row) : base(row) {
        }
        /// <summary>
        /// The string form is DisplayName, which is "" when that column is null.
        /// </summary>
        public override string ToString() {
            return DisplayName;
        }
    }
}
