/*
 * Indexes one message and its attachments. Apply first indexes each attachment as its own document
 * through FileIndexTag and records each returned status. It then builds the message document from
 * key fields, dates, addresses, the journaled flag, the index version, the caller's text fields
 * and the subject and body readers. It adds that document and closes the readers. Configuration
 * tags show the message ID as empty while work runs and as the finish time afterwards.
 */
using System;
using System.Collections;
using System.IO;

using Vision.Common;
using Vision.Content.Indexing.Keys;
using Vision.Common.IO;
using Vision.Common.Enums;
using Vision.Common.Storage;

using Lucene.Net.Documents;

namespace Vision.Content.Indexing.IndexTags
{
	public class MessageIndexTag : IndexDirectory
	{
		private IConfiguration _Config;
		private IMessage _Message;
		/// <summary>
		/// Holds the status of each attachment whose Apply returned. An attachment that threw gets
		/// its status set on its tag but is not added here.
		/// </summary>
		private ArrayList _IndexedAttachments = new ArrayList ();

		internal override IndexDocFieldCollection IndexDocFields {
			get {
				IndexDocFieldCollection ret = new IndexDocFieldCollection ();
				ret.AddRange (base.IndexDocFields);

				DateRangeIndexTag dates = new DateRangeIndexTag (_Message.DateSent, _Message.DateReceived);
				ret.AddRange (dates.IndexDocFields);

				AddressIndextagCollection addresses = new AddressIndextagCollection (_Message);
				ret.AddRange (addresses.IndexDocFields);

				return ret;
			}
		}

		internal ArrayList IndexedAttachments {
			get { return _IndexedAttachments; }
		}

		internal MessageIndexTag (IMessage message, IConfiguration config, CompundWriter writer) : base (writer, new MessageKey (message))
		{
			_Message = message;
			_Config = config;
		}

		public override void Apply ()
		{
			Apply (new TextField [] {});
		}
		
		public override void Apply(TextField [] textFields)
		{		
			_Config.SetTagValue (ConfigurationTags.INDEXED_MESSAGE_ID, "");
			_Config.SetTagValue (ConfigurationTags.INDEXED_MESSAGE_DATE, DateTime.Now);
			_Config.SetTagValue (ConfigurationTags.INDEXED_MESSAGE_SHORTTERMID, _Message.ShortTermIdentifier.ToString ());

			foreach (IAttachment attachment in _Message.Attachments) {
				FileIndexTag fileTags = new FileIndexTag (attachment, _Message, _Config, this.Writer, textFields);

				try	{
					fileTags.Apply ();
					_IndexedAttachments.Add (fileTags.IndexIndexStatus);
				} catch (System.Runtime.InteropServices.COMException ex) {
					// A COM failure keeps its own error code; any other exception uses a fixed
					// code.
					fileTags.SetIndexStatus ((int) FileIndexStatusFlag.Error, ex.ErrorCode);
				} catch (Exception) {
					fileTags.SetIndexStatus ((int) FileIndexStatusFlag.Error, ToolBox.UIntToint (2147483656));
				}
			}

			TextReader body = _Message.OpenTextBody ();
			TextReader subject = _Message.OpenSubject ();
			IndexDocFieldCollection indexTags = this.IndexDocFields;

			if (this._Message.Journaled == true) {
				indexTags.Add (IndexTag.FieldKeyWord ("journaled", "1"));
			}

			indexTags.Add (IndexTag.FieldKeyWord ("indexversion", this._Message.IndexVersion.ToString ()));

			// Null is allowed. Only keyword and unstored subclasses are added, with their text
			// lowercased; others are ignored.
			if (textFields != null) {
				foreach (TextField field in textFields) {
					if (field is TextFieldKeyWord) {
						indexTags.Add (IndexTag.FieldKeyWord (field.Field, field.Text.ToLower ()));
					} else if (field is TextFieldUnstored) {
						indexTags.Add (IndexTag.FieldUnStored (field.Field, field.Text.ToLower ()));
					}
				}
			}

			try	{
				if (subject != null) {
					indexTags.Add (IndexTag.FieldText ("subject", subject));
				}

				if (body != null) {
					indexTags.Add (IndexTag.FieldText ("text", body));
				}

				// The readers are consumed while the document is added, which is why they are
				// closed only afterwards.
				Apply (indexTags);
			}

			finally {
				if (subject != null) {
					subject.Close ();
				}

				if (body != null) {
					body.Close ();
				}
			}

			_Config.SetTagValue (ConfigurationTags.INDEXED_MESSAGE_ID, DateTime.Now);
		}
	}
}
