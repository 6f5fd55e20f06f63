using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
	[Serializable]
	[ComVisible(true)]
	public enum ADJournalAccountLogOnType
	{
		/// <summary>
		/// ServerInherited takes the logon of the owning server.
		/// </summary>
		ServerInherited = 0,
		User = 1,
	}
}
