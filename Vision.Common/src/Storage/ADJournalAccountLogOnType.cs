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
		FromServer = ServerInherited,
		UsingTag = ServerInherited,
		Default = ServerInherited,
		FromEntry = User,
		// Passed when journaling is turned off, so no account is created.
		DontCreate = 2,
	}
}
