/*
 * Sender roles 1 and 2; the default value 0 matches no member.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
	[Serializable]
	[ComVisible(true)]
	public enum SenderType
	{
		Sender = 1,
		Representing = 2,
		From = Sender,
		Sent = Representing,
	}
}
