/*
 * Whether a row was added (0) or deleted (1).
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
	[Serializable]
	[ComVisible(true)]
	public enum RowStatus
	{
		Added = 0,
		Deleted = 1,
	}
}
