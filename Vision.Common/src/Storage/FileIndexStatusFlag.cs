using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
	[Serializable]
	[ComVisible(true)]
	public enum FileIndexStatusFlag
	{
		/// <summary>
		/// The indexing status stored for an attachment, so the values are those of
		/// AttachmentIndexFlags.
		/// </summary>
		ok = AttachmentIndexFlags.Indexed,
		Error = AttachmentIndexFlags.TriedButFailed,
		TimedOut = AttachmentIndexFlags.TimedOut,
		MetaDataOnlyNoText = AttachmentIndexFlags.IndexedWithNoContent,
	}
}
