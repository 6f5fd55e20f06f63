/*
 * Message indexing states; ReIndexRequested is 4096, apart from the low values.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
	[Serializable]
	[ComVisible(true)]
	public enum MessageIndexFlags
	{
		NotIndexed = 0,
		Indexed = 1,
		IndexPrepared = 2,
		TriedButFailed = 4,
		ReIndexRequested = 4096,
	}
}
