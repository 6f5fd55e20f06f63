/*
 * Base of all index tags. It holds the StoreKey and supplies the key fields every document
 * carries: source, store key and key. It also offers helpers for the Store/Index combinations used
 * elsewhere. Overrides of IndexDocFields start from the base fields to keep those key fields.
 */
using System;
using System.IO;

using Vision.Common;
using Vision.Common.IO;
using Lucene.Net.Documents;

using Vision.Content.Indexing.Keys;

namespace Vision.Content.Indexing.IndexTags
{
	public abstract class IndexTag
	{
		private StoreKey _Key;

		public StoreKey StoreKey {
			get { return _Key; }
		}

		internal virtual IndexDocFieldCollection IndexDocFields {
			get {
				IndexDocFieldCollection ret = new IndexDocFieldCollection ();

				// The source is written as its numeric value after a cast to sbyte.
				ret.Add (FieldUnStoredUnTokenized ("source", ((sbyte)_Key.Source).ToString ()));
				// The "N" format gives 32 hex digits without hyphens. Lowercasing it means
				// exact-match queries must use the same form.
				ret.Add (FieldUnStoredUnTokenized ("storekey", _Key.StoreGuid.ToString ("N").ToLower ()));
				// Stored, so a search hit can return the key.
				ret.Add (FieldKeyWord ("key", _Key.ToString ()));
				
				return ret;
			}
		}

		public IndexTag (StoreKey key)
		{
			_Key = key;
		}

		internal static Field FieldUnIndexed (string name, string val)
		{
			return new Field (name, val, Field.Store.YES, Field.Index.NO);
		}

		internal static Field FieldUnStoredUnTokenized (string name, string val)
		{
			return new Field (name, val, Field.Store.NO, Field.Index.NOT_ANALYZED);
		}

		internal static Field FieldUnStored (string name, string val)
		{
			return new Field (name, val, Field.Store.NO, Field.Index.ANALYZED);
		}

		internal static Field FieldKeyWord (string name, string val)
		{
			return new Field (name, val, Field.Store.YES, Field.Index.NOT_ANALYZED);
		}

		internal static Field FieldText (string name, string val)
		{
			return new Field (name, val, Field.Store.YES, Field.Index.ANALYZED );
		}

		/// <summary>
		/// A reader-based field is tokenized and not stored. The reader is consumed when the
		/// document is added, so it must stay open until then.
		/// </summary>
		internal static Field FieldText (string name, TextReader reader)
		{
			return new Field (name, reader);
		}
	}
}
