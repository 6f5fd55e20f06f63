/*
 * Defines a paged search contract that returns ShortTermIdentifier arrays and reports the total
 * hit count through hits. The second overload adds sorting by a SortFieldEnum value in either
 * direction.
 */
using Vision.Common.Identifiers;
namespace Vision.Content.Indexing.Searches
{
	public enum SortFieldEnum
	{
		/// <summary>
		/// UNDEFINED is an alias of None, so both equal -1.
		/// </summary>
		None = -1, DateSend = 0, DateReceived = 1, ID = 2, UNDEFINED = None
	}

	public interface ISimpleSearcher
	{
		ShortTermIdentifier[] Search(string query, int index, int length, out int hits, params string[] extraFields);
		ShortTermIdentifier[] Search(string query, int index, int length, bool sorted, bool acsending,SortFieldEnum sortField, out int hits, params string[] extraFields);
	}
}
