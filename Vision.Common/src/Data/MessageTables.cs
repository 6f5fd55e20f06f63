using System;
using System.Data;

namespace Vision.Common.Data
{
	/// <summary>
	/// A mapimessage table of its own, as the presentation tier fills it for an export.
	/// </summary>
	public class MAPIMessageTable : DataTable
	{
		public MAPIMessageTable() : base("mapimessage")
		{
			ListTables.AddColumns(this, "Identifier", typeof(long), "StoreKey", typeof(Guid), "MessageClass", typeof(string));
		}

		public DataRow AddRow(long identifier, Guid storeKey, string messageClass)
		{
			return Rows.Add(identifier, storeKey, messageClass);
		}
	}

	/// <summary>
	/// An exchangemessage table of its own, as the presentation tier fills it for an export.
	/// </summary>
	public class ExchangeMessageTable : DataTable
	{
		public ExchangeMessageTable() : base("exchangemessage")
		{
			ListTables.AddColumns(this, "Identifier", typeof(long), "StoreKey", typeof(Guid), "SourceKey", typeof(byte[]), "ChangeKey", typeof(byte[]));
		}

		public DataRow AddRow(long identifier, Guid storeKey, byte[] sourceKey, byte[] changeKey)
		{
			return Rows.Add(identifier, storeKey, sourceKey, changeKey);
		}
	}
}
