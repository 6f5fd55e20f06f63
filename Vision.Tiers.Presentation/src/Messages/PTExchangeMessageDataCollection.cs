/*
 * Caches Exchange data for a fixed batch of message entry IDs, so messages built for one request
 * share one query per data set instead of issuing one each. Two independent lazy loads fill the
 * cache: InitializeData reads message keys, and InitializeSD reads a per-message checksum table
 * and then the distinct security descriptors those checksums name. Every table is given a primary
 * key so lookups are Rows.Find calls: messages by Identifier and StoreID, descriptors by Checksum.
 * Messages that share a descriptor therefore share one cached copy.
 */
namespace Vision.Tiers.Presentation.Messages
{
    using System;
    using System.Collections;
    using System.Data;
    using Vision.Common;
    using Vision.Tiers.Business;

    internal class PTExchangeMessageDataCollection
    {
        private MessageEntryID[] _EntryIDs;
        /// <summary>
        /// Each flag is set inside the lock before its query runs, so a load that throws is not
        /// attempted again by later calls.
        /// </summary>
        private bool _InitializedData;
        private bool _InitializedSD;
        private DataTable _DataTable;
        private DataTable _SDTable;
        private DataTable _SDChecksumTable;

        /// <summary>
        /// Resolves the message to its checksum first, then the checksum to the header-stripped
        /// descriptor bytes. It returns an empty array when either step finds nothing or the stored
        /// descriptor is null.
        /// </summary>
        internal byte[] GetSecurityDescriptor(PTMessage m)
        {
            this.InitializeSD();
            byte[] buffer = new byte[0];
            Guid securityDescriptorChecksum = this.GetSecurityDescriptorChecksum(m);
            DataRow row = this._SDTable.Rows.Find(new object[] { securityDescriptorChecksum });
            if ((row != null) && (row["SecurityDescriptor"] != DBNull.Value))
            {
                buffer = (byte[])row["SecurityDescriptor"];
            }
            return buffer;
        }

        internal Guid GetSecurityDescriptorChecksum(PTMessage m)
        {
            this.InitializeSD();
            Guid empty = Guid.Empty;
            // The result is Guid.Empty when the message has no row in the checksum table or its
            // checksum is null.
            DataRow row = this._SDChecksumTable.Rows.Find(new object[] { m.Row["Identifier"], m.Row["StoreID"] });
            if ((row != null) && (row["SecurityDescriptorChecksum"] != DBNull.Value))
            {
                empty = (Guid)row["SecurityDescriptorChecksum"];
            }
            return empty;
        }

        internal PTExchangeMessageDataCollection(MessageEntryID[] entryIDs)
        {
            this._EntryIDs = entryIDs;
        }

        /// <summary>
        /// Two DBNull values count as equal, and a DBNull never equals a real value. All other
        /// values are compared with Equals.
        /// </summary>
        private bool ColumnEqual(object A, object B)
        {
            if ((A == DBNull.Value) && (B == DBNull.Value))
            {
                return true;
            }
            if ((A == DBNull.Value) || (B == DBNull.Value))
            {
                return false;
            }
            return A.Equals(B);
        }

        /// <summary>
        /// Sorting by the field puts equal values next to each other, so a single pass that keeps a
        /// value only when it differs from the previous one yields each distinct value once. For
        /// checksums g2, g1, g2 the sorted order g1, g2, g2 produces the rows g1 and g2. The first
        /// row is always kept, even when it is DBNull, because B starts as null rather than DBNull.
        /// </summary>
        public DataTable SelectDistinct(DataTable sourceTable, string fieldName)
        {
            DataTable table = new DataTable();
            table.Columns.Add(fieldName, sourceTable.Columns[fieldName].DataType);
            object B = null;
            foreach (DataRow row in sourceTable.Select("", fieldName))
            {
                if ((B == null) || !this.ColumnEqual(B, row[fieldName]))
                {
                    B = row[fieldName];
                    table.Rows.Add(new object[] { B });
                }
            }
            return table;
        }

        internal PTExchangeMessageData this[PTMessage m]
        {
            get
            {
                // The indexer never returns null. A message without a row gets a wrapper around a
                // blank detached row of the same table.
                this.InitializeData();
                DataRow row = this._DataTable.Rows.Find(new object[] { m.Row["Identifier"], m.Row["StoreID"] });
                if (row != null)
                {
                    return new PTExchangeMessageData(row);
                }
                return new PTExchangeMessageData(this._DataTable.NewRow());
            }
        }

        private void InitializeSD()
        {
            // Locking makes concurrent first readers wait for a single load rather than issue
            // duplicate queries.
            lock (this)
            {
                if (!this._InitializedSD)
                {
                    this._InitializedSD = true;
                    BTMessage message = new BTMessage(true);
                    try
                    {
                        this._SDChecksumTable = message.GetExchangeSecurityDescriptorChecksums(this._EntryIDs);
                        this._SDChecksumTable.PrimaryKey = new DataColumn[] { this._SDChecksumTable.Columns["Identifier"], this._SDChecksumTable.Columns["StoreID"] };
                        // Duplicate checksums are removed here and DBNull values are dropped in
                        // the loop below, so each descriptor is fetched only once.
                        DataTable table = this.SelectDistinct(this._SDChecksumTable, "SecurityDescriptorChecksum");
                        ArrayList list = new ArrayList();
                        foreach (DataRow row in table.Rows)
                        {
                            if (row["SecurityDescriptorChecksum"] != DBNull.Value)
                            {
                                list.Add(row["SecurityDescriptorChecksum"]);
                            }
                        }
                        Guid[] array = new Guid[list.Count];
                        list.CopyTo(array);
                        this._SDTable = message.GetExchangeSecurityDescriptors(array);
                        // Descriptors are keyed by their Checksum column, which matches the
                        // SecurityDescriptorChecksum values used for lookup in
                        // GetSecurityDescriptor.
                        this._SDTable.PrimaryKey = new DataColumn[] { this._SDTable.Columns["Checksum"] };
                        foreach (DataRow descriptorRow in this._SDTable.Rows)
                        {
                            byte[] buffer = (byte[])descriptorRow["SecurityDescriptor"];
                            // Each stored descriptor starts with a header whose length is held in
                            // its first two bytes as an Int16, and that header is cut off in
                            // place. For a 20-byte value whose first two bytes read as 8, the kept
                            // array holds bytes 8 to 19, which is 12 bytes. Values of two bytes or
                            // fewer are left unchanged. The cached column is overwritten, so the
                            // strip happens once per load.
                            if (buffer.Length > 2)
                            {
                                short headerLength = BitConverter.ToInt16(buffer, 0);
                                byte[] destinationArray = new byte[buffer.Length - headerLength];
                                Array.Copy(buffer, (int)headerLength, destinationArray, 0, destinationArray.Length);
                                descriptorRow["SecurityDescriptor"] = destinationArray;
                            }
                        }
                    }
                    finally
                    {
                        if (message != null)
                        {
                            message.Dispose();
                        }
                    }
                }
            }
        }

        private void InitializeData()
        {
            lock (this)
            {
                if (!this._InitializedData)
                {
                    this._InitializedData = true;
                    BTMessage message = new BTMessage(true);
                    try
                    {
                        // Keys for the whole batch are loaded in one call and keyed by Identifier
                        // and StoreID for the indexer.
                        this._DataTable = message.GetExchangeMessageKeys(this._EntryIDs);
                        this._DataTable.PrimaryKey = new DataColumn[] { this._DataTable.Columns["Identifier"], this._DataTable.Columns["StoreID"] };
                    }
                    finally
                    {
                        if (message != null)
                        {
                            message.Dispose();
                        }
                    }
                }
            }
        }
    }
}
