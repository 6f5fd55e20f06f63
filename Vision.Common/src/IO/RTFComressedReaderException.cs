using System;
using System.Runtime.Serialization;

namespace Vision.Common.IO
{
	/// <summary>
	/// The PR_RTF_COMPRESSED data is not valid compressed RTF.
	/// </summary>
	[Serializable]
	public class RTFComressedReaderException : Exception
	{
		public RTFComressedReaderException(string message) : base(message)
		{
		}

		protected RTFComressedReaderException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
