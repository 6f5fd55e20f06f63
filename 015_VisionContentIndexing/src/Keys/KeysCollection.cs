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
        TermEnum _Terms;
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
            _Count = reader.NumDocs();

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
                if (_Terms != null)
                {
                    _Terms.Close();
                    _Terms = null;
                }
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

            do
            {
                // Read the current term first; the seek in Reset or the Next call below has
                // already moved onto it.
                Term term = _Terms.Term();

                if (term == null)
                    break;

                _Reset = false;
                if (term.Field() == "key")
                {
                    var text = ToolBox.ByteArrayFromByteString(term.Text());
                    ret = true;
                    var source = (IndexMainSource)Convert.ToSByte(text[0]);

                    // The first two bytes are a header (the first one holds the source), so a
                    // 10-byte term yields an 8-byte key; a term shorter than two bytes makes the
                    // length negative.
                    var bytes = new byte[text.Length - 2];
                    Array.Copy(text, 2, bytes, 0, bytes.Length);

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
                    // Step past the consumed term so the next MoveNext starts on a fresh one.
                    _Terms.Next();

                    break;
                }

            } while (_Terms.Next());

            return ret;
        }

        /// <summary>
        /// Resets the enumeration.
        /// </summary>
        public void Reset()
        {
            Close();
            // Seeks to the first term at or after field "key", so the enumeration is already
            // positioned and MoveNext reads Term() before advancing.
            _Terms = _Reader.Terms(new Term("key", ""));
            _Reset = true;
        }

        /// <summary>
        /// Gets the Enumerator.
        /// </summary>
        /// <returns></returns>
        public IEnumerator<Key> GetEnumerator()
        {
            // Returns itself, so every enumeration shares one position and does not start over.
            return this;
        }

        /// <summary>
        /// Gets the Enumerator.
        /// </summary>
        /// <returns></returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this;
        }
    }
}
