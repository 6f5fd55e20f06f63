using System;
using System.Runtime.Serialization;

namespace Vision.Common.Exceptions
{
	/// <summary>
	/// Writing MAPI profile data into the registry failed; the inner exception tells why.
	/// </summary>
	[Serializable]
	public class RegistryException : Exception
	{
		public RegistryException(Exception innerException) : base(innerException.Message, innerException)
		{
		}

		protected RegistryException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
