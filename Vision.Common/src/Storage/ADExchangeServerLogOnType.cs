using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
	[Serializable]
	[ComVisible(true)]
	public enum ADExchangeServerLogOnType
	{
		/// <summary>
		/// Stored values, so they must keep their numbers.
		/// </summary>
		SA = 0,
		User = 1,
		// Each of these logs on through the system attendant profile.
		Admin = SA,
		ServerProfile = SA,
		ServerAccount = SA,
	}
}
