using System;
using System.Data;

namespace Vision.Common.Data
{
	/// <summary>
	/// Builds the tables of the item data sets. Table names are the element names that the
	/// web serializer writes (message, attachment, ...), column names and types its fields.
	/// </summary>
	internal static class ListTables
	{
		/// <summary>
		/// The namespace is built from the name, so each data set type gets its own schema
		/// namespace.
		/// </summary>
		internal static void Init(DataSet set, string name)
		{
			set.DataSetName = name;
			set.Namespace = "http://tempuri.org/" + name + ".xsd";
		}

		/// <summary>
		/// The columns here are shared by every data set that lists messages. A set can add more
		/// columns after them.
		/// </summary>
		internal static DataTable Messages(DataSet set)
		{
			return Add(set, "message",
				"Identifier", typeof(long), "StoreKey", typeof(Guid), "Importance", typeof(int), "HasAttachments", typeof(bool),
				"Subject", typeof(string), "From", typeof(string), "SentUTCTicks", typeof(long), "ReceivedUTCTicks", typeof(long),
				"Version", typeof(int), "Owner", typeof(string), "Path", typeof(string), "Size", typeof(long),
				"Root", typeof(bool), "Index", typeof(int), "ExternalContainer", typeof(string), "MessageClass", typeof(string),
				"HasVersions", typeof(bool), "To", typeof(string));
		}

		internal static DataTable MAPIMessages(DataSet set)
		{
			return Add(set, "mapimessage", "Identifier", typeof(long), "StoreKey", typeof(Guid), "MessageClass", typeof(string));
		}

		internal static DataTable ExchangeMessages(DataSet set)
		{
			return Add(set, "exchangemessage",
				"Identifier", typeof(long), "StoreKey", typeof(Guid), "SourceKey", typeof(byte[]), "ChangeKey", typeof(byte[]));
		}

		internal static DataTable Attachments(DataSet set)
		{
			return Add(set, "attachment",
				"Identifier", typeof(int), "MessageID", typeof(long), "StoreKey", typeof(Guid), "Method", typeof(uint),
				"DisplayName", typeof(string), "Extension", typeof(string), "Size", typeof(long), "Index", typeof(int),
				"Path", typeof(string), "ExternalContainer", typeof(string));
		}

		/// <summary>
		/// columns alternates a name and a type: name, type, name, type. A table name already in
		/// the set makes Tables.Add throw.
		/// </summary>
		internal static DataTable Add(DataSet set, string name, params object[] columns)
		{
			DataTable table = set.Tables.Add(name);
			AddColumns(table, columns);
			return table;
		}

		internal static void AddColumns(DataTable table, params object[] columns)
		{
			// An odd count leaves the last name without a type, and columns[i + 1] then throws. A
			// name that is not a string, or a type that is not a Type, throws on the cast.
			for (int i = 0; i < columns.Length; i += 2)
				table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
		}
	}
}
