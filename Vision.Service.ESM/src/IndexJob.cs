using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Vision.Common;
using Vision.Content.Indexing;
using Vision.Content.Indexing.IndexTags;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Stores;

namespace Vision.Service.ESM
{
	/// <summary>
	/// Takes the archived messages that are not indexed yet, with their attachments, into the
	/// full-text index, a chunk at a time, and marks them indexed.
	/// </summary>
	internal class IndexJob
	{
		private static readonly object _LockCheck = new object();
		private static bool _Running = false;
		private static bool _StopRequested = false;

		/// <summary>
		/// Errors go to the indexing service's event source, which the console's Content Indexing log
		/// reads.
		/// </summary>
		internal static void LogException(Exception ex)
		{
			BTApllication.WriteToEventLog("ValvoLio Indexing Service", ex, EventLogEntryType.Error);
		}

		public static bool IsRunning
		{
			get { return _Running; }
		}

		private IndexJob()
		{
		}

		public static void Start()
		{
			if (!_Running)
			{
				_StopRequested = false;
				Thread thread = new Thread(new ThreadStart(Run));
				thread.Start();
			}
		}

		public static void Stop()
		{
			_StopRequested = true;
		}

		public static void WaitUntilStopped()
		{
			while (_Running)
			{
				Thread.Sleep(10);
			}
		}

		private static void Run()
		{
			lock (_LockCheck)
			{
				if (_Running)
					return;
				_Running = true;
			}
			try
			{
				PTConfiguration config = new PTConfiguration();
				int indexed;
				do
				{
					indexed = IndexChunk(config);
				}
				while (indexed > 0 && !_StopRequested && !Go.StopRequested);
			}
			catch (Exception ex)
			{
				LogException(ex);
			}
			finally
			{
				_Running = false;
			}
		}

		/// <summary>
		/// Indexes the next chunk of messages not indexed yet; they are marked once the writer has
		/// stored them. Returns how many there were.
		/// </summary>
		private static int IndexChunk(PTConfiguration config)
		{
			List<MessageEntryID> messages = new List<MessageEntryID>();
			FileIndexIndexStatus[] attachments;
			using (CompundWriter writer = new CompundWriter(config))
			{
				MessageIndexParser parser = new MessageIndexParser(config, writer);
				PTAllNonIndexedMessages chunk = new PTAllNonIndexedMessages();
				foreach (PTMessage message in chunk)
				{
					using (message)
					{
						parser.Add(new MessageDefinition(message, new TextField[0]));
						messages.Add(new MessageEntryID(message.Identifier, message.StoreIdentifier));
					}
					// Read through, the chunk would refill with the same messages
					if (messages.Count == chunk.Count)
						break;
				}
				attachments = parser.FileIndexIndexStatus;
			}
			PTStore.SetItemIndexedStatus(messages.ToArray(), attachments);
			return messages.Count;
		}
	}
}
