using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Vision.Common.Exceptions
{
	/// <summary>
	/// A failed MAPI call. NativeErrorCode and ErrorCode both hold the call's SCODE as an int.
	/// </summary>
	[Serializable]
	public class MAPIException : Win32Exception
	{
		public MAPIException(string message, int error) : base(error, message)
		{
			HResult = error;
		}

		public MAPIException(string message, Win32Exception ex) : this(message, ex.NativeErrorCode)
		{
		}

		protected MAPIException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
