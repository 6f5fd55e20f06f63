/*
 * Indexes one attachment of a message. Apply marks progress in the configuration. For an
 * attachment stored as DataHtfsFile, it hands the work to FileIndexTagThreaded on a thread whose
 * apartment suits the file's IFilter, then waits up to the configured reader timeout plus one
 * minute. Other locations get status 4 directly. The worker's completion event sets
 * IndexIndexStatus, which MessageIndexTag collects. The attachment's fields are the base key
 * fields plus the parent message's addresses.
 */
using System;
using System.IO;

using Vision.Common;
using Vision.Common.IO;
using Vision.Common.Enums;
using Vision.Common.COM;
using Vision.Common.Storage;

using Vision.Content.Indexing.IO;
using Vision.Content.Indexing.Keys;
using Lucene.Net.Documents;

namespace Vision.Content.Indexing.IndexTags
{
	public sealed class FileIndexTag : IndexDirectory
	{
		private TextField [] _TextFields;
		private FileIndexIndexStatus _IndexStatus;
		private IAttachment _Attachment;
		private IMessage _Parent;
		private IConfiguration _Config;
		
		internal override IndexDocFieldCollection IndexDocFields {
			get {
				IndexDocFieldCollection ret = new IndexDocFieldCollection ();
				ret.AddRange (base.IndexDocFields);

				AddressIndextagCollection addresses = new AddressIndextagCollection (_Parent);
				ret.AddRange (addresses.IndexDocFields);

				return ret;
			}
		}

		/// <summary>
		/// Stays null if the worker never raises its completion event.
		/// </summary>
		internal FileIndexIndexStatus IndexIndexStatus {
			get { return _IndexStatus; }
		}

		internal FileIndexTag (IAttachment attach, IMessage parent, IConfiguration config, CompundWriter writer, TextField [] textFields) : base (writer, new AttachmentKey (attach))
		{
			_Attachment = attach;
			_Parent = parent;
			_Config = config;
			_TextFields = textFields;
		}

		public override void Apply ()
		{
			Apply (new TextField [] {});
		}
		
		public override void Apply(TextField [] textFields)
		{
			// The attachment ID tag holds an empty string while the work runs and the finish time
			// afterwards.
			_Config.SetTagValue (ConfigurationTags.INDEXED_FILE_ATTACHMENT_ID, "");
			_Config.SetTagValue (ConfigurationTags.INDEXED_FILE_ATTACHMENT_DATE, DateTime.Now);
			_Config.SetTagValue (ConfigurationTags.INDEXED_FILE_ATTACHMENT_MESSAGE_SHORTTERMID, _Attachment.ShortTermIdentifier.ToString ());
		
			Setup setup = new Setup (_Config);
			DataLocation location = (DataLocation)_Attachment.Type;

			if (location == DataLocation.DataHtfsFile) {
				try {
					// The apartment is chosen from the display name, whose extension selects the
					// filter.
					System.Threading.ApartmentState state = IFilterReader.PrefferedApartmentState (new FileInfo (_Attachment.DisplayName));
					// The worker receives the text fields given to the constructor and this tag's
					// computed fields.
					FileIndexTagThreaded threaded = new FileIndexTagThreaded (state, _Attachment, _TextFields, _Parent, _Config, this.Writer, this.StoreKey, this.IndexDocFields);
					// Subscribing before Apply ensures the completion event is not missed.
					threaded.ThreadWorkerDone += new FileIndexTagThreaded.ThreadWorkerDone_EventHandler(Threaded_ThreadWorkerDone);

					threaded.Apply ();
				
					DateTime timeOut = DateTime.Now.AddMinutes (setup.IFilterTextReaderTimeOut + 1);
					// A busy wait polls Busy; once the deadline passes, the worker is aborted and
					// waiting stops.
					while (threaded.Busy) {
						if (DateTime.Now > timeOut) {
							threaded.Abort ();
							break;
						}
					}
				} catch {
					// Any exception during setup or waiting gives status 2 with error code -1.
					SetIndexStatus (2, -1);
				}
			} else {
				SetIndexStatus (4, 0);
			}

			_Config.SetTagValue (ConfigurationTags.INDEXED_FILE_ATTACHMENT_ID, DateTime.Now);
		}

		private void Threaded_ThreadWorkerDone(FileIndexTagThreaded.ThreadWorkerEventArgs e)
		{
			_IndexStatus = e.IndexStatus;
		}
		
		internal void SetIndexStatus (int status, int errorCode)
		{
			// The status is keyed by the attachment, message and store identifiers.
			AttachmentEntryID entryID = new AttachmentEntryID (_Attachment.Identifier, _Attachment.MessageIdentifier, _Attachment.StoreIdentifier);

			_IndexStatus = new FileIndexIndexStatus (entryID, status, errorCode);
		}
	}
}
