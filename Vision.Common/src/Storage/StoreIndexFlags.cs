/*
 * Store index states; Unknown is 0 and ReIndexRequested is 4096.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
	[Serializable]
	[ComVisible(true)]
	public enum StoreIndexFlags
	{
		Indexed = 1,
		ReIndexRequested = 4096,
		Unknown = 0,
	}
}
