/*
 * Renders a read-only preview of one stored message, chosen by the uid query value, showing its
 * headers, HTML body and attachment list. OnInit applies the stylesheet and the language first. It
 * then calls LoadMessage, which checks the license, opens the message through the user session and
 * fills the literals and the attachment repeater, all before the base init runs. CommonAttachment
 * gives the repeater one shape for both attached files and messages. HasCC, HasBCC and
 * HasAttachments read the controls that LoadMessage filled, so they only mean something after it
 * has run.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using ValvoLio.License.Client;
using System.Configuration;
using Vision.Common;
using Vision.Common.Enums;
using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.Addresses;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;
using Vision.Tiers.Presentation.Attachments;
using System.IO;
using Vision.Common.Identifiers;
using Vision.Common.Configuration;
#endregion

namespace ValvoLio.WebApplication
{
    public partial class Preview : AuthenticatedPage
    {
        /// <summary>
        /// Stays "default" unless the stylesheet query value is present, in which case OnInit
        /// copies it in.
        /// </summary>
        protected string stylesheet = "default";

        /// <summary>
        /// Wraps a PTMessage or a PTAttachment so the repeater can bind the same properties to
        /// both. Each property checks the wrapped type. If the object was neither type, data stays
        /// null and the properties fall back to an empty string, or to a generic icon for ImageUrl.
        /// </summary>
        protected class CommonAttachment
        {
            private object data;

            public CommonAttachment(object data)
            {
                if (data is PTMessage)
                {
                    this.data = new MyPTMessage(data as PTMessage);
                }
                else if (data is PTAttachment)
                {
                    this.data = new MyPTAttachment(data as PTAttachment);
                }
            }

            /// <summary>
            /// Shortens text longer than 25 characters to its first 22 plus "...", so the result is
            /// at most 25 long. A 30-character subject becomes 22 characters followed by the
            /// ellipsis; text of 25 or fewer characters is returned unchanged.
            /// </summary>
            private string ConcatLongDisplayString(string s)
            {
                if (s.Length > 25)
                {
                    s = s.Substring(0, 22) + "...";
                }
                return s;
            }

            /// <summary>
            /// Truncated text followed by the size string in parentheses; ToolTip keeps the full,
            /// untruncated text.
            /// </summary>
            public string DisplayName
            {
                get
                {
                    if (data is MyPTMessage)
                    {
                        MyPTMessage ptMessage = data as MyPTMessage;
                        return string.Format("{0} ({1})", ConcatLongDisplayString(ptMessage.Subject), ptMessage.SizeAsString);
                    }
                    else if (data is MyPTAttachment)
                    {
                        MyPTAttachment ptAttachment = data as MyPTAttachment;
                        return string.Format("{0} ({1})", ConcatLongDisplayString(ptAttachment.DisplayName), ptAttachment.SizeAsString);
                    }
                    return "";
                }
            }

            public string ToolTip
            {
                get
                {
                    if (data is MyPTMessage)
                    {
                        return (data as MyPTMessage).Subject;
                    }
                    else if (data is MyPTAttachment)
                    {
                        return (data as MyPTAttachment).DisplayName;
                    }
                    return "";
                }
            }

            public string ShortTermIdentifier
            {
                get
                {
                    if (data is MyPTMessage)
                    {
                        return (data as MyPTMessage).ShortTermIdentifierAsString;
                    }
                    else if (data is MyPTAttachment)
                    {
                        return (data as MyPTAttachment).ShortTermIdentifierAsString;
                    }
                    return "";
                }
            }

            /// <summary>
            /// The fixed strings "message" and "attachment" let a bound item tell the two kinds
            /// apart.
            /// </summary>
            public string ElementType
            {
                get
                {
                    if (data is MyPTMessage)
                    {
                        return "message";
                    }
                    else if (data is MyPTAttachment)
                    {
                        return "attachment";
                    }
                    return "";
                }
            }

            /// <summary>
            /// Attachments use their own icon URL and messages their message-type icon; anything
            /// else gets the unknown-extension image.
            /// </summary>
            public string ImageUrl
            {
                get
                {
                    if (data is MyPTAttachment)
                    {
                        return (data as MyPTAttachment).ImageUrl;
                    }
                    else if (data is MyPTMessage)
                    {
                        return (data as MyPTMessage).MessageTypeImageUrl;
                    }
                    return "~/img/ext/unknown.gif";
                }
            }
        }

        /// <summary>
        /// Runs after OnInit has already loaded the message; a download query value streams the
        /// named attachment.
        /// </summary>
        protected override void Page_Load(object sender, EventArgs e)
        {
            base.Page_Load(sender, e);

            if (Request["download"] != null)
            {
                Tools.DownloadAttachment(this, Request["download"]);
            }
        }

        /// <summary>
        /// The language must be set before the page is localized, and the message is loaded before
        /// base.OnInit runs.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            if (Request["stylesheet"] != null)
            {
                this.stylesheet = Request["stylesheet"];
            }
            Lang lang = new Lang(this);
            lang.SetLanguage(Request["locale"]);

            // Localize the page
            lang.LocalizePage();

            // Load the message into the page

            LoadMessage(Request["uid"]);

            base.OnInit(e);
        }
        /// <summary>
        /// Fills every control from the message identified by uid. A license failure shows a popup
        /// but does not stop the load.
        /// </summary>
        protected void LoadMessage(string uid)
        {
            LicenseCheck();

            if (Request["download"] != null)
            {
                // the attachment is written here, before Page_Load, so the caller is checked first
                CheckAuthentication();
                Tools.DownloadAttachment(this, Request["download"]);
            }

            PTMessage message = null;

            // Fails with NotAuthenticatedException both when opening throws and when it returns
            // null, so a bad uid and a missing message look the same to the caller.
            try
            {
                message = UserSession.OpenMessage(new MessageShortTermIdentifier(uid), true);
            }
            catch
            {
                throw new NotAuthenticatedException();
            }

            if (message == null)
            {
                throw new NotAuthenticatedException();
            }

            // And fill in the page


            ltSent.Text = message.DateSent.ToString("g");
            ltFrom.Text = HttpUtility.HtmlEncode(message.From);

            // The three recipient literals are reset so the separator checks below start from
            // empty. CC and BCC go to their own literal, and every other recipient type lands in
            // To.
            ltTo.Text = "";
            ltCC.Text = "";
            ltBCC.Text = "";

            foreach (PTRecipient recipient in message.Recipients)
            {
                // Each recipient becomes a mailto link using the SMTP address, or the native
                // address when the SMTP one is empty; the address is attribute-encoded and the
                // display name HTML-encoded. A "; " is added only when a literal already holds
                // text, so three To recipients come out as a; b; c with no trailing separator.
                string nameFormat = string.Format("<a href='mailto:{0}' title='{0}'>{1}</a>", HttpUtility.HtmlAttributeEncode(string.IsNullOrEmpty(recipient.SMTPAddress) ? recipient.NativeAddress : recipient.SMTPAddress), HttpUtility.HtmlEncode(recipient.DisplayName));
                switch (recipient.Type)
                {
                    case RECIPIENT.MAPI_CC:
                        if (ltCC.Text != "") ltCC.Text += "; ";
                        ltCC.Text += nameFormat;
                        break;
                    case RECIPIENT.MAPI_BCC:
                        if (ltBCC.Text != "") ltBCC.Text += "; ";
                        ltBCC.Text += nameFormat;
                        break;
                    default:
                        if (ltTo.Text != "") ltTo.Text += "; ";
                        ltTo.Text += nameFormat;
                        break;
                }
            }
            ltSubject.Text = HttpUtility.HtmlEncode(message.Subject);

            Lang lang = new Lang(this);
            // A link template that opens another preview window in the same language, sized by the
            // PreviewWidth and PreviewHeight app settings. {0} is left as the slot for a uid, and
            // the template goes to OpenHtmlBody together with GetBinary.aspx.
            string baseLink = "javascript:window.open('Preview.aspx?locale=" + lang.GetSelectedLanguage() + "&uid={0}', '', 'toolbar=0,location=0,menubar=0,width=" + ConfigurationManager.AppSettings["PreviewWidth"] + ",height=" + ConfigurationManager.AppSettings["PreviewHeight"] + "')";
            using (TextReader reader = message.OpenHtmlBody("GetBinary.aspx", baseLink))
            {
                ltBody.Text = "";
                ltBody.Text = reader.ReadToEnd();
                reader.Close();
            }

            // Attachments whose method is MAPI_S_EMBEDDED_MSG are left out. Any other
            // PTAttachment, and any item that is not a PTAttachment at all, is wrapped and bound.
            List<CommonAttachment> commonAttachmentList = new List<CommonAttachment>();

            foreach (object att in message.AllAttachments)
            {
                if (att is PTAttachment)
                {
                    PTAttachment ptAttachment = att as PTAttachment;
                    if (ptAttachment.Method != ATTACH.MAPI_S_EMBEDDED_MSG)
                    {
                        commonAttachmentList.Add(new CommonAttachment(att));
                    }
                }
                else
                {
                    commonAttachmentList.Add(new CommonAttachment(att));
                }
            }

            repeaterAttachments.DataSource = commonAttachmentList;
            repeaterAttachments.DataBind();
        }
        protected bool HasCC
        {
            get
            {
                return ltCC.Text != "";
            }
        }
        protected bool HasBCC
        {
            get
            {
                return ltBCC.Text != "";
            }
        }
        /// <summary>
        /// Counts repeater items, which exist only after the DataBind in LoadMessage.
        /// </summary>
        protected bool HasAttachments
        {
            get
            {
                return repeaterAttachments.Items.Count > 0;
            }
        }
        /// <summary>
        /// Builds a new Lang on each read and returns the language selected for this page.
        /// </summary>
        protected string Language
        {
            get
            {
                Lang lang = new Lang(this);
                return lang.GetSelectedLanguage();
            }
        }

        /// <summary>
        /// A LicenseException puts its message in the expired label and shows the modal popup. It
        /// is not rethrown, so the caller carries on loading the message.
        /// </summary>
        private void LicenseCheck()
        {
            try
            {
                Tools.LicenseCheck(Session);
            }
            catch (LicenseException le)
            {
                lbLicenseExpired.Text = le.Message;
                ModalPopupExtender1.Show();
                return;
            }
        }


    }
}
