using System;

namespace Vision.Common
{
	/// <summary>
	/// The indexing outcome of one attachment: a FileIndexStatusFlag value and the filter's error code.
	/// </summary>
	[Serializable]
	public class FileIndexIndexStatus
	{
		private AttachmentEntryID _EntryID;
		private int _Status;
		private int _ErrorCode;

		public FileIndexIndexStatus(AttachmentEntryID entryID, int status, int errorCode)
		{
			_EntryID = entryID;
			_Status = status;
			_ErrorCode = errorCode;
		}

		public AttachmentEntryID EntryID
		{
			get { return _EntryID; }
		}

		public int Status
		{
			get { return _Status; }
		}

		public int ErrorCode
		{
			get { return _ErrorCode; }
		}
	}
}
