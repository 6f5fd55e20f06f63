/*
 * Base for search hits built from a Lucene document's "key" field. Initialize decodes the key
 * bytes, copies any requested stored fields into a table, and uses the first byte to choose
 * MessageSearchResult or FileIndexSearchResult. ItemKey later rebuilds a typed store key from the
 * same bytes, skipping a two-byte prefix.
 */
using System;
using System.Collections;
using Vision.Common;
using Vision.Content.Indexing.Keys;

namespace Vision.Content.Indexing.Searches
{
	public abstract class SearchResult
	{
		// Fields
		byte[] _Key;
		private IDictionary _ExtraFields;


		// Method
		internal SearchResult(byte[] key, IDictionary extraFields)
		{
			this._Key = key;
			this._ExtraFields = extraFields;
		}

		// Method
		public string GetValue(string field)
		{
			// A field that is missing, or not a string, yields an empty string; a Hashtable
			// returns null for a missing key.
			if (!(this._ExtraFields[field] is string))
			{
				return "";
			}
			return (string) this._ExtraFields[field];
		}

		public StoreKey ItemKey
		{
			get
			{
				StoreKey key = null;
				// Keys of two bytes or fewer hold no item part and give null.
				if (this._Key.Length > 2)
				{
					// Convert.ToSByte throws OverflowException when the first byte is above 127.
					IndexMainSource source = (IndexMainSource) Convert.ToSByte(this._Key[0]);
					byte[] itemKey = new byte[this._Key.Length - 2];
					// Drops the first two bytes. For example, {s, x, a, b, c} gives {a, b, c}.
					Array.Copy(this._Key, 2, itemKey, 0, itemKey.Length);
					// Any other source leaves the key null.
					switch (source)
					{
						case IndexMainSource.Mail:
						case IndexMainSource.MailExchange:
							key = MessageKey.Initialize(itemKey);
							break;

						case IndexMainSource.Storedocument:
							key = AttachmentKey.Initialize(itemKey);
							break;
					}
				}
				return key;
			}
		}

		// Method
		public static SearchResult Initialize(Lucene.Net.Documents.Document doc, string[] loadFields)
		{
			// Any exception, such as a missing "key" field, makes the result null, just as short
			// keys and unknown sources do.
			try
			{
				SearchResult result = null;
				Lucene.Net.Index.IIndexableField field = doc.GetField("key");
				byte[] key = ToolBox.ByteArrayFromByteString(field.GetStringValue());
				if (key.Length > 2)
				{
					Hashtable extraFields = new Hashtable();
					if (loadFields != null)
					{
						foreach (string fieldName in loadFields)
						{
							if (fieldName != null)
							{
								Lucene.Net.Index.IIndexableField extraField = doc.GetField(fieldName);
								if (extraField != null)
								{
									// Requested fields that are null or absent from the document
									// are simply left out of the table.
									extraFields[fieldName] = extraField.GetStringValue();
								}
							}
						}
					}
					switch (((IndexMainSource) Convert.ToSByte(key[0])))
					{
						case IndexMainSource.Mail:
						case IndexMainSource.MailExchange:
							result = new MessageSearchResult(key, extraFields);
							break;

						case IndexMainSource.Storedocument:
							result = new FileIndexSearchResult(key, extraFields);
							break;
					}
				}
				return result;
			}
			catch
			{
				return null;
			}
		}
	}
}
