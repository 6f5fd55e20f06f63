/*
 * Base for tags that write a whole Lucene document. A subclass gathers its fields, then calls the
 * internal Apply, which copies each field into a new Document and adds it through the shared
 * CompundWriter.
 */
using Vision.Common;
using Vision.Common.IO;

using Lucene.Net.Documents;
using Lucene.Net.Index;

namespace Vision.Content.Indexing.IndexTags
{
	public abstract class IndexDirectory : IndexTag
	{
		private CompundWriter _Writer;

		public abstract void Apply ();
		public abstract void Apply (TextField [] textFields);

		internal CompundWriter Writer {
			get { return _Writer; }
		}
		
		internal IndexDirectory(CompundWriter writer, Keys.StoreKey key) : base (key)
		{
			_Writer = writer;
		}

		internal void Apply (IndexDocFieldCollection indexTags)
		{
			Document newDocument = new Document ();
			foreach (Field field in indexTags) {
				newDocument.Add (field);
			}

			_Writer.AddDoc (newDocument);
		}
	}
}
