/*
 * Declares two parameterless exception types that add no members or data beyond the base
 * Exception.
 */
namespace Vision.Tiers.Presentation.Exceptions
{
	using System;
	public class PTAccessDeniedException : Exception
	{
		public PTAccessDeniedException () {}
	}

	public class PTNetworkErrorException : Exception
	{
		public PTNetworkErrorException () {}
	}
}
