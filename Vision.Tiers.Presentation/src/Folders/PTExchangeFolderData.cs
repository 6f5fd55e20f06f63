/*
 * Wraps a folder's data row and passes isFolder as true, so the base reads the security descriptor
 * from this row. SourceKey falls back to an empty array when null.
 */
namespace Vision.Tiers.Presentation.Folders
{
	using System;
	using System.Data;

	using System.Xml.Serialization;
	using Vision.Common;

	public class PTExchangeFolderData : PTExchangeData
	{
		#region Properties...

		public byte[] SourceKey
		{
			get { return (Row["SourceKey"] != DBNull.Value) ? (byte[]) Row["SourceKey"] : new byte[] {}; }
		}
		#endregion

		internal PTExchangeFolderData(DataRow row) : base(row, true)
		{
		}

	}
}
