/*
 * Exception for a search that matched too many hits, wrapping the cause with a fixed message
 * asking the user to narrow the criteria.
 */
using System;

namespace Vision.Content.Indexing.Searches
{
    public class ToManyResultsException : Exception
    {
        // Methods
        internal ToManyResultsException(Exception innerException) : base("Search returned too many results, please narrow search criterias", innerException)
        {
        }
    }
}
