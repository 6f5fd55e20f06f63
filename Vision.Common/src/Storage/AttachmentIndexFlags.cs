/*
 * Attachment index state bits; NotIndexed is 0, so test for it by equality.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
	[Serializable]
	[ComVisible(true)]
	public enum AttachmentIndexFlags
	{
		NotIndexed = 0,
		Indexed = 1,
		TriedButFailed = 2,
		UnknownBinary = 4,
		TimedOut = 8,
		IndexedWithNoContent = 4096,
	}
}
