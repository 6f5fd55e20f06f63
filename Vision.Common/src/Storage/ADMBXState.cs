/*
 * State of a mailbox lookup: present, not found or mailbox missing.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
	[Serializable]
	[ComVisible(true)]
	public enum ADMBXState
	{
		Present = 0,
		NotFound = 1 ,
		MailBoxMissing = 2,
	}
}
