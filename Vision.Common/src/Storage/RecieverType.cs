/*
 * Receiver roles numbered from 1; From and Sent alias the two values.
 */
using System;
using System.Runtime.InteropServices;

namespace Vision.Common.Storage
{
	[Serializable]
	[ComVisible(true)]
	public enum RecieverType
	{
		Reciever = 1,
		Representing = 2,
		From = Reciever,
		Sent = Representing,
	}
}
