/*
 * Builds an HTML table of per-mailbox status for admins and puts it into lblStatus as raw markup.
 * Page_Load picks a culture from the browser's first Accept-Language entry, falling back to the
 * server's current UI culture, and creates a PTApplication with it. It then appends one row per
 * entry of that PTApplication's MailBoxStatus list, showing owner, account, message count and
 * indexed ratio text. Every cell uses _FontSize. Non-admins are sent to the no-access page, and
 * exceptions are logged and sent to the error page.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Vision.Tiers.Presentation;

namespace ValvoLio.WebApplication.AppStatus
{
    public class MailBoxStatus : Page
    {
        protected HtmlForm Form1;
        protected Label lblStatus;

        protected void Page_Load(object sender, EventArgs e)
        {
            Common c = new Common();
            if (c.HasAdminAccess(this.User))
            {
                try
                {
                    Vision.Tiers.Presentation.Application.PTApplication app = null;
                    // Only the first preferred language is tried; if the CultureInfo constructor
                    // rejects it, the catch falls back to the current UI culture.
                    if (Request.UserLanguages != null && Request.UserLanguages.Length > 0)
                    {
                        try
                        {
                            System.Globalization.CultureInfo c1 = new System.Globalization.CultureInfo(Request.UserLanguages[0]);
                            app = new Vision.Tiers.Presentation.Application.PTApplication(c1);
                        }
                        catch
                        {
                            app = new Vision.Tiers.Presentation.Application.PTApplication(System.Globalization.CultureInfo.CurrentUICulture);
                        }
                    }
                    // App is still null here only when the browser sent no language list.
                    if (app == null)
                    {
                        app = new Vision.Tiers.Presentation.Application.PTApplication(System.Globalization.CultureInfo.CurrentUICulture);
                    }

                    // Setup table header
                    string table = "<table border = \"0\">";
                    // The placeholder {0} appears in every header cell, so one _FontSize argument
                    // sets them all.
                    table += string.Format("<tr><td width=\"255\"><font size=\"{0}\"><b>Mailbox</font></td><td width=\"255\"><font size=\"{0}\"><b>Account</font></td><td width=\"50\" align=\"right\"><font size=\"{0}\"><b>Messages</font></td><td width=\"50\" align=\"right\"><font size=\"{0}\"><b>Indexed</font></td></tr>", _FontSize);
                    foreach (Vision.Tiers.Presentation.Application.PTMailboxStatus s in app.MailBoxStatus)
                    {
                        // Owner and account are HTML encoded before being inserted into the markup.
                        table += string.Format("<tr><td><font size=\"{0}\">{1}</font></td><td><font size=\"{0}\">{2}</font></td><td align=\"right\"><font size=\"{0}\">{3}</font></td><td align=\"right\"><font size=\"{0}\">{4}</font></td></tr>", _FontSize, HttpUtility.HtmlEncode(Convert.ToString(s.Owner)), HttpUtility.HtmlEncode(Convert.ToString(s.Account)), s.MessageCount, s.IndexedMessageCountRatioTextual);
                    }
                    table += "</table>";

                    // A Label writes its Text without encoding, so the table reaches the browser
                    // as HTML markup.
                    lblStatus.Text = table;
                }
                catch(Exception ex)
                {
                    Common.LogException(ex);

                    // Send the user to the error page
                    Response.Redirect("../Default/Error.aspx");
                }
            }
            else
            {
                Response.Redirect("../Default/NoAccess.aspx");
            }

        }

        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
        }
        #endregion

        /// <summary>
        /// HTML font size used in every header and data cell; 2 is one step below the browser
        /// default of 3.
        /// </summary>
        private int _FontSize = 2;
    }
}
