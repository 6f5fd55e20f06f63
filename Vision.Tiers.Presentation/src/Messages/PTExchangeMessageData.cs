/*
 * Wraps one row of Exchange message keys and metadata and returns a neutral value for any column
 * holding DBNull: an empty string, 0, DateTime.MinValue, an empty byte array or Guid.Empty. Rows
 * come either from the batch cache in PTExchangeMessageDataCollection or from Initialize, which
 * queries a single message.
 */
namespace Vision.Tiers.Presentation.Messages
{
    using System;
    using System.Data;
    using Vision.Common;
    using Vision.Tiers.Business;

    /// <summary>
    /// Each property indexes Row by column name, so the source table must contain MessageClass,
    /// Version, LastModified, SourceKey, ChangeKey and SecurityDescriptorChecksum. The direct casts
    /// also expect DateTime, byte[] and Guid column types.
    /// </summary>
    public class PTExchangeMessageData : PTRow
    {
        public string MessageClass
        {
            get
            {
                if (Row["MessageClass"] != DBNull.Value)
                {
                    return Row["MessageClass"].ToString();
                }
                return "";
            }
        }

        public int Version
        {
            get
            {
                if (Row["Version"] != DBNull.Value)
                {
                    return Convert.ToInt32(Row["Version"]);
                }
                return 0;
            }
        }

        public DateTime LastModified
        {
            get
            {
                if (Row["LastModified"] != DBNull.Value)
                {
                    return (DateTime)Row["LastModified"];
                }
                return DateTime.MinValue;
            }
        }

        public byte[] SourceKey
        {
            get
            {
                if (Row["SourceKey"] != DBNull.Value)
                {
                    return (byte[])Row["SourceKey"];
                }
                return new byte[0];
            }
        }

        public byte[] ChangeKey
        {
            get
            {
                if (Row["ChangeKey"] != DBNull.Value)
                {
                    return (byte[])Row["ChangeKey"];
                }
                return new byte[0];
            }
        }

        internal Guid SecurityDescriptorChecksum
        {
            get
            {
                if (Row["SecurityDescriptorChecksum"] != DBNull.Value)
                {
                    return (Guid)Row["SecurityDescriptorChecksum"];
                }
                return Guid.Empty;
            }
        }

        internal PTExchangeMessageData(DataRow row) : base(row)
        {
        }

        /// <summary>
        /// Loads the keys for one message by its entry ID and wraps the first row returned.
        /// </summary>
        internal static PTExchangeMessageData Initialize(PTMessage parent)
        {
            // The BTMessage is disposed when the using block ends, after the row has already been
            // taken from the table.
            using (BTMessage message = new BTMessage(true))
            {
                DataTable exchangeMessageKeys = message.GetExchangeMessageKeys(new MessageEntryID(parent.Identifier, parent.StoreIdentifier));
                if (exchangeMessageKeys.Rows.Count > 0)
                {
                    return new PTExchangeMessageData(exchangeMessageKeys.Rows[0]);
                }
                // When nothing is stored, a new detached row from the same table is wrapped. Its
                // columns without a default hold DBNull, so those properties report their fallback
                // values.
                return new PTExchangeMessageData(exchangeMessageKeys.NewRow());
            }
        }
    }
}
