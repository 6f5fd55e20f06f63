using System;
using Lucene.Net.Index;
using Lucene.Net.Store;
using Vision.Common;
using Vision.Common.Storage;

namespace Vision.Content.Indexing
{
	/// <summary>
	/// Owns Dir; disposing the item closes it, so Dir must not be used afterwards.
	/// </summary>
	internal class IndexQueueItem : IDisposable
	{
		private Directory _Dir;
		private MessageEntryID[] _MessageIDs;
		private FileIndexIndexStatus[] _FileIndexTags;
		private Term[] _DeleteTerms;

		/// <summary>
		/// the user directory
		/// </summary>
		internal Directory Dir { get { return _Dir; } }

		/// <summary>
		/// the Index tag for FileTable
		/// </summary>
		internal FileIndexIndexStatus[] FileIndexTags { get { return _FileIndexTags; } }

		/// <summary>
		/// the Index tag for MessageTable
		/// </summary>
		internal MessageEntryID[] MessageIDs { get { return _MessageIDs; } }

		/// <summary>
		/// the Term array for delete
		/// </summary>
		internal Term[] DeleteTerms { get { return _DeleteTerms; } }

		internal IndexQueueItem(Directory dir,
			MessageEntryID[] messageIDs,
			FileIndexIndexStatus[] fileIndexTags,
			Term[] deleteTerms)
		{
			_Dir = dir;
			// Arrays are kept by reference, so later changes by the caller show through the
			// properties.
			_MessageIDs = messageIDs;
			_FileIndexTags = fileIndexTags;
			_DeleteTerms = deleteTerms;
		}

		~IndexQueueItem() { Dispose(); }

		public void Dispose()
		{
			if (_Dir != null)
			{
				_Dir.Dispose();
				// Nulling makes repeat calls, including the finalizer's, skip Close.
				_Dir = null;
			}
		}
	}
}
