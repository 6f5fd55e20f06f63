/*
 * Declares a parameterless exception type that carries no message or data of its own.
 */
namespace Vision.Tiers.Presentation
{
	using System;
	public class PTNotFoundException : Exception
	{
		public PTNotFoundException()
		{
		}
	}
}
