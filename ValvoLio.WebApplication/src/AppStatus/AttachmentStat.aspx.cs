/*
 * Renders a 100 by 100 JPEG pie chart for admins from four query-string values: two color names
 * and two counts, Real and Total. Page_Load turns Real as a percentage of Total into one or two
 * slices in _PieData and exposes them through the Data property that IPieChartParameters requires.
 * It then passes the page itself to PieChart.SaveTo, which writes the image straight into the
 * response stream. Non-admins are redirected to the no-access page, and any failure, including bad
 * numbers, is logged and redirected to the error page.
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
	/// <summary>
	/// Acts as its own chart data source: implementing IPieChartParameters lets Page_Load pass this
	/// page to PieChart.SaveTo.
	/// </summary>
	public class AttachmentStat : System.Web.UI.Page, IPieChartParameters
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            Common c = new Common();
            if (c.HasAdminAccess(this.User))
            {
                try
                {
                    Color totalColor = Color.FromName(Request.QueryString["TotalColor"]);
                    Color realColor = Color.FromName(Request.QueryString["RealColor"]);
                    long total = Convert.ToInt64(Request.QueryString["Total"]);
                    long real = Convert.ToInt64(Request.QueryString["Real"]);

                    // Calculate percents
                    decimal percentReal = ((decimal)real / (decimal)total) * 100;

                    // Example: Real=30 and Total=120 give 25, so slices of 25 and 75 are added;
                    // Real=150 and Total=100 give 150 and a single slice. A missing Total converts
                    // to 0, the division above throws, and the request ends on the error page.
                    if (percentReal < 100)
                    {
                        _PieData.Add(new PieData(0.2f, percentReal, realColor, ""));
                        _PieData.Add(new PieData(0.2f, 100 - percentReal, totalColor, ""));
                    }
                    else
                    {
                        _PieData.Add(new PieData(0.2f, percentReal, realColor, ""));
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
        /// PieChart.SaveTo reads this through IPieChartParameters, so it must be filled before
        /// SaveTo is called.
        /// </summary>
        public PieDataCollection Data
        {
            get { return _PieData; }
        }

        /// <summary>
        /// Filled in Page_Load; ASP.NET creates a new page instance for each request, so slices do
        /// not carry over between requests.
        /// </summary>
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
