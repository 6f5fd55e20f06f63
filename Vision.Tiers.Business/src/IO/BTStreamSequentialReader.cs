namespace Vision.Tiers.Business.IO
{
	using System;
	using System.IO;
	using Vision.Common;

	/// <summary>
	/// Reads the Data column of one row of a data table from start to end.
	/// </summary>
	public class BTStreamSequentialReader : BTStream
	{
		private const string DataColumn = "Data";

		public BTStreamSequentialReader(ItemPrimaryKey2 identifier, string dataTableName)
			: base(Pointer(identifier), dataTableName, DataColumn, long.MaxValue)
		{
		}

		public override bool CanSeek { get { return false; } }

		/// <summary>
		/// The row's Identifier, 8 bytes big-endian.
		/// </summary>
		private static byte[] Pointer(ItemPrimaryKey2 identifier)
		{
			byte[] pointer = BitConverter.GetBytes(identifier.Identifier);
			if (BitConverter.IsLittleEndian)
				Array.Reverse(pointer);
			return pointer;
		}
	}
}
