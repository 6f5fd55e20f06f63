/*
 * Byte-sized sort keys for message lists: date sent, subject or from.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
	[Serializable]
	[ComVisible(true)]
	public enum MessageSortOrder : byte
	{
		DateSent = 0,
		Subject = 1,
		From = 2,
	}
}
