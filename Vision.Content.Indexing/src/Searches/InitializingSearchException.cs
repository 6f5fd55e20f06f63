/*
 * Exception for a failure while the search engine initializes, wrapping the cause with a fixed
 * message.
 */
using System;

namespace Vision.Content.Indexing.Searches
{
	public class InitializingSearchException : Exception
	{
		// Methods
		internal InitializingSearchException(Exception innerException) : base("Initializing search engine caused an error", innerException)
		{
		}
	}
}
