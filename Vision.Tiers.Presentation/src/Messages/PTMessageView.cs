/*
 * Shows a PTMessage in a WinForms control. Setting Source clears the header, body and attachment
 * list, then fills them from the message; ShowBody and ShowAttachments only toggle the lower
 * parts.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Vision.Tiers.Business.Localization;
using Vision.Tiers.Presentation.Attachments;

namespace Vision.Tiers.Presentation.Messages
{
	/// <summary>
	/// Preview of a message: its header, its text body and the names of its attachments.
	/// </summary>
	public class PTMessageView : UserControl
	{
		private PTMessage _Source;
		private Label labelHeader;
		private TextBox textBody;
		private ListBox listAttachments;

		public PTMessageView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The message shown; null empties the view.
		/// </summary>
		public PTMessage Source
		{
			get { return _Source; }
			set
			{
				_Source = value;
				labelHeader.Text = "";
				textBody.Text = "";
				listAttachments.Items.Clear();
				if(_Source == null)
				{
					return;
				}
				// Four lines, each a localized label followed by a value: from, to, sent date and
				// subject.
				labelHeader.Text = String.Format("{0} {1}\r\n{2} {3}\r\n{4} {5}\r\n{6} {7}",
					Localized.GetText(Localized.TextString.CommonLabelFrom), _Source.From,
					Localized.GetText(Localized.TextString.CommonLabelTo), _Source.To,
					Localized.GetText(Localized.TextString.CommonLabelSent), _Source.DateSent,
					Localized.GetText(Localized.TextString.CommonLabelSubject), _Source.Subject);
				using(TextReader body = _Source.OpenTextBody())
				{
					// OpenTextBody may return null; using accepts a null reader, and the body then
					// stays empty.
					textBody.Text = body == null ? "" : body.ReadToEnd();
				}
				foreach(PTRow attachment in _Source.AllAttachments)
				{
					// Any row that is not a PTAttachment is cast to PTMessage, so embedded
					// messages are listed by subject and any other row type would throw.
					listAttachments.Items.Add(attachment is PTAttachment ? ((PTAttachment)attachment).DisplayName : ((PTMessage)attachment).Subject);
				}
			}
		}

		public bool ShowBody
		{
			get { return textBody.Visible; }
			set { textBody.Visible = value; }
		}

		public bool ShowAttachments
		{
			get { return listAttachments.Visible; }
			set { listAttachments.Visible = value; }
		}

		/// <summary>
		/// The fill control is added first because docking lays out the last-added control first:
		/// the header takes the top, the list the bottom, and the body the rest.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelHeader = new Label();
			this.textBody = new TextBox();
			this.listAttachments = new ListBox();
			this.SuspendLayout();
			this.labelHeader.AutoSize = true;
			this.labelHeader.Dock = DockStyle.Top;
			this.textBody.Dock = DockStyle.Fill;
			this.textBody.Multiline = true;
			this.textBody.ReadOnly = true;
			this.textBody.ScrollBars = ScrollBars.Both;
			this.listAttachments.Dock = DockStyle.Bottom;
			this.listAttachments.Height = 60;
			this.Controls.Add(this.textBody);
			this.Controls.Add(this.listAttachments);
			this.Controls.Add(this.labelHeader);
			this.Name = "PTMessageView";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
