/*
 * Renders a 100 by 100 JPEG pie chart for admins showing what share of a total is indexed, using
 * the query-string values TotalColor, IndexedColor, Total and Indexed. Page_Load computes Indexed
 * as a percentage of Total and stores one or two slices in _PieData. It then passes the page
 * itself, as the IPieChartParameters source, to PieChart.SaveTo, which draws into the response
 * stream. Non-admins go to the no-access page, while parse errors or a zero Total are logged and
 * lead to the error page.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Drawing;
using System.Drawing.PieChart;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace ValvoLio.WebApplication.AppStatus
{
	public class MessagePieChart : System.Web.UI.Page, IPieChartParameters
    {
        protected HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            Common c = new Common();
            if (c.HasAdminAccess(this.User))
            {
                try
                {
                    Color mailboxBackColor = Color.FromName(Request.QueryString["TotalColor"]);
                    Color mailboxForeColor = Color.FromName(Request.QueryString["IndexedColor"]);
                    long mailboxes = Convert.ToInt64(Request.QueryString["Total"]);
                    long mailboxbytes = Convert.ToInt64(Request.QueryString["Indexed"]);

                    // Calculate percents
                    decimal percentMailboxes = ((decimal)mailboxbytes / (decimal)mailboxes) * 100;

                    // Example: Total=200 and Indexed=50 give 25, so a 25 slice is drawn in the
                    // indexed color and a 75 slice in the total color. At 100 or more, only the
                    // indexed slice is drawn.
                    if (percentMailboxes < 100)
                    {
                        _PieData.Add(new PieData(0.2f, percentMailboxes, mailboxForeColor, ""));
                        _PieData.Add(new PieData(0.2f, 100 - percentMailboxes, mailboxBackColor, ""));
                    }
                    else
                    {
                        _PieData.Add(new PieData(0.2f, percentMailboxes, mailboxForeColor, ""));
                    }

                    Response.ContentType = "image/jpeg";

                    PieChart.SaveTo(Response.OutputStream, System.Drawing.Imaging.ImageFormat.Jpeg, this, new Rectangle(0, 0, 100, 100));
                }
                catch (Exception ex)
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

        /// <summary>
        /// Supplies the slices to PieChart.SaveTo; Page_Load fills them before the chart is drawn.
        /// </summary>
        public PieDataCollection Data
        {
            get { return _PieData; }
        }

        PieDataCollection _PieData = new PieDataCollection();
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
    }
}
