/*
 * Wraps a DataRow and reads its Identifier and DisplayName columns on each access.
 */
using System.Data;
using Vision.Common;

namespace Vision.Configuration
{
    class ExternalStoreAccount
    {

        DataRow _Row;

        public ItemPrimaryKey2 Identifier
        {
            get
            {
                // The cast needs the column to hold an int; DBNull or any other type throws.
                return new ItemPrimaryKey2((int)_Row["Identifier"]);
            }
        }

        public string DisplayName
        {
            get
            {
                return _Row["DisplayName"].ToString();
            }
        }

        public ExternalStoreAccount(DataRow row)
        {
            _Row = row;
        }

    }
}
