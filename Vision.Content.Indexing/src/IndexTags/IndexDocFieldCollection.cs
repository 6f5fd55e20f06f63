/*
 * An ordered list of Lucene fields, duplicates kept, used to assemble one document from the fields
 * of several tags.
 */
using System.Collections;

using Vision.Common;
using Vision.Common.IO;
using Lucene.Net.Documents;

namespace Vision.Content.Indexing.IndexTags
{
	public class IndexDocFieldCollection : IEnumerable
	{
		private ArrayList _List = new ArrayList ();

		internal IndexDocFieldCollection ()
		{
		}

		internal void Add (Field field)
		{
			_List.Add (field);
		}

		internal void AddRange (Field [] fields)
		{
			_List.AddRange (fields);
		}

		internal void AddRange (IndexDocFieldCollection fields)
		{
			// Copies the other collection's current fields, so later additions to it do not show
			// up here.
			AddRange((Field [])fields._List.ToArray (typeof (Field)));
		}

		public IEnumerator GetEnumerator ()
		{
			return _List.GetEnumerator ();
		}
	}
}
