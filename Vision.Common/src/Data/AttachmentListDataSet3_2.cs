using System;
using System.Data;

namespace Vision.Common.Data
{
	/// <summary>
	/// The 3.2 attachment page: attachments carry their data checksum, and each listed message row
	/// names the attachment it belongs to by that checksum.
	/// </summary>
	public class AttachmentListDataSet3_2 : DataSet
	{
		public AttachmentListDataSet3_2()
		{
			ListTables.Init(this, "AttachmentListDataSet3_2");
			ListTables.AddColumns(ListTables.Attachments(this), "Checksum", typeof(Guid), "HasExpanded", typeof(bool));
			ListTables.AddColumns(ListTables.Messages(this), "RelatedAttachmentChecksum", typeof(Guid));
		}

		public DataTable Attachments { get { return Tables["attachment"]; } }
		public DataTable Messages { get { return Tables["message"]; } }
	}
}
