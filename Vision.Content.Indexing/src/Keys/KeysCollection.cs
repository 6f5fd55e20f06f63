using System;
using System.Collections;
using System.Collections.Generic;
using Lucene.Net.Index;
using Vision.Common;
using Vision.Content.Indexing.Searches;

namespace Vision.Content.Indexing.Keys
{
    /// <summary>
    /// Tool to offer an enumeration of all keys in the index.
    /// </summary>
    public class KeysCollection : IEnumerator<Key>, IDisposable, IEnumerator, IEnumerable<Key>, IEnumerable
    {
        IndexReader _Reader;
        TermsEnum _Terms;
        Key _Current = null;
        bool _Reset = false;
        int _Count = 0;

        /// <summary>
        /// Gets the number of entries.
        /// </summary>
        public int Count
        {
            get
            {
                return _Count;
            }
        }

        /// <summary>
        /// Creates an Enumerator for an Index Reader.
        /// </summary>
        /// <param name="reader"></param>
        internal KeysCollection(IndexReader reader)
        {
            this._Reader = reader;
            // Captured once here as the reader's document count; later changes to the index do not
            // update it.
            _Count = reader.NumDocs;

            Reset();
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~KeysCollection()
        {
            Dispose();
        }

        /// <summary>
        /// Closes the Terms Enumeration.
        /// </summary>
        public void Close()
        {
            lock (this)
            {
                _Terms = null;
            }
        }

        /// <summary>
        /// Gets the current Entry.
        /// </summary>
        public Key Current
        {
            get
            {
                return _Current;
            }
        }

        /// <summary>
        /// Disposes the KeyCollection.
        /// </summary>
        public void Dispose()
        {
            lock (this)
            {
                Close();
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Returns the current entry.
        /// </summary>
        object IEnumerator.Current
        {
            get { return _Current; }
        }

        /// <summary>
        /// Moves to the next element.
        /// </summary>
        /// <returns></returns>
        public bool MoveNext()
        {
            _Current = null;
            bool ret = false;

            // If no terms are available (maycause by the closed reader)
            if (null == _Terms) 
                return false;

            // The enumeration holds the terms of the "key" field only.
            if (_Terms.MoveNext())
            {
                _Reset = false;
                var termBytes = ToolBox.ByteArrayFromByteString(_Terms.Term.Utf8ToString());
                ret = true;
                var source = (IndexMainSource)Convert.ToSByte(termBytes[0]);

                // The first two bytes are a header (the first one holds the source), so a
                // 10-byte term yields an 8-byte key; a term shorter than two bytes makes the
                // length negative.
                var bytes = new byte[termBytes.Length - 2];
                Array.Copy(termBytes, 2, bytes, 0, bytes.Length);

                // Any other source leaves Current null even though MoveNext returns true.
                switch (source)
                {
                    case IndexMainSource.Message:
                    case IndexMainSource.Manual:
                        _Current = MessageKey.Initialize(bytes);
                        break;
                    case IndexMainSource.AttachmentFile:
                        _Current = AttachmentKey.Initialize(bytes);
                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Resets the enumeration.
        /// </summary>
        public void Reset()
        {
            Close();
            // Placed before the first term of field "key"; MoveNext advances onto each term.
            Terms terms = MultiFields.GetTerms(_Reader, "key");
            _Terms = terms == null ? null : terms.GetEnumerator();
            _Reset = true;
        }

        /// <summary>
        /// Gets the Enumerator.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<Key> GetEnumerator()
        {
            // Returns itself after a reset, so every enumeration starts over from the first key.
            Reset();
            return this;
        }

        /// <summary>
        /// Gets the Enumerator.
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            Reset();
            return this;
        }
    }
}
