using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
	[Serializable]
	[ComVisible(true)]
	public enum FileIndexLoadStatus
	{
		/// <summary>
		/// Error codes stored beside the status when no filter code applies; small positive values,
		/// so they never match a filter's HRESULT.
		/// </summary>
		FilterTimedOut = 1,
		ProcessingAborted = 2,
	}
}
