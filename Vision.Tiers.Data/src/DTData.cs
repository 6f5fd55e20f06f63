/*
 * Moves a blob column's content in pieces: Read asks a stored procedure for a piece given by
 * position and size, and Write sends bytes to a position, both naming the table, the column and
 * the row pointer as parameters.
 */
namespace Vision.Tiers.Data
{
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// Reads and writes a blob column in pieces. The pointer names the row (its Identifier,
    /// 8 bytes big-endian) as the data rows hand it out.
    /// </summary>
    public class DTData : DTBase
    {
        private const string StoredProcRead = "Data_Read";
        private const string StoredProcWrite = "Data_Write";

        public DTData(DTTransaction transaction, string connectionString)
            : base(transaction, connectionString)
        {
        }

        public byte[] Read(string tableName, string columnName, byte[] pointer, long position, int size)
        {
            DataTable dataTable = new DataTable();
            SqlParameter[] parameters =
            {
                P("@TableName", SqlDbType.NVarChar, tableName), P("@ColumnName", SqlDbType.NVarChar, columnName),
                P("@Pointer", SqlDbType.VarBinary, pointer), P("@Position", SqlDbType.BigInt, position), P("@Size", SqlDbType.Int, size)
            };
            Fill(dataTable, StoredProcRead, parameters);
            // A missing row and a NULL cell both give an empty array, so callers can't tell them
            // apart from an empty piece; otherwise the first column of the first row is cast to
            // byte[].
            return dataTable.Rows.Count == 0 || dataTable.Rows[0][0] is System.DBNull ? new byte[0] : (byte[])dataTable.Rows[0][0];
        }

        public void Write(string tableName, string columnName, byte[] pointer, long position, byte[] data)
        {
            // The piece goes as SqlDbType.Image and the position as BigInt, so offsets beyond the
            // Int range still fit.
            SqlParameter[] parameters =
            {
                P("@TableName", SqlDbType.NVarChar, tableName), P("@ColumnName", SqlDbType.NVarChar, columnName),
                P("@Pointer", SqlDbType.VarBinary, pointer), P("@Position", SqlDbType.BigInt, position), P("@Data", SqlDbType.Image, data)
            };
            Execute(StoredProcWrite, parameters);
        }
    }
}
