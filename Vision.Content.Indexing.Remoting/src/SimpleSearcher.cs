/*
 * Exposes index searching to remote callers by reference and passes each Search call to the shared
 * SimpleIndexSearcherCollection singleton, which returns the matching identifiers and the total
 * hit count.
 */
using System;
using Vision.Content.Indexing.Searches;
using Vision.Common.Identifiers;

namespace Vision.Content.Indexing.Remoting
{
    [Serializable]
    public class SimpleSearcher:MarshalByRefObject,ISimpleSearcher
    {
        public SimpleSearcher()
            : base() { }

        /// <summary>
        /// Uses unsorted results, with ascending set to false and the ID sort field.
        /// </summary>
        public ShortTermIdentifier[] Search(string query, int index, int length, out int hits, params string[] extraFields)
        {
            return this.Search(query, index, length, false, false, SortFieldEnum.ID, out hits, extraFields);
        }

        public ShortTermIdentifier[] Search(string query, int index, int length, bool sorted, bool acsending, SortFieldEnum sortField, out int hits, params string[] extraFields)
        {
            try
            {
                hits = 0;
                return SimpleIndexSearcherCollection.Instance.GetSearchIdentifiers(query, index, length, sorted, acsending, sortField, out hits, extraFields);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                // Callers receive only the message, as a plain Exception; the full exception text
                // goes to the console first.
                throw new Exception(ex.Message);
            }
        }
    }
}
