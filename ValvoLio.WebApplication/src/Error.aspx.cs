/*
 * Shows an error text on the page: a message left in the session under "Message" is shown once and
 * then removed, so a later visit shows the generic text instead.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

namespace ValvoLio.WebApplication
{
    public partial class Error : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (Session["Message"] != null)
            {
                this.Message.Text = Session["Message"] as string;
                Session.Remove("Message");
            }
            else
            {
                this.Message.Text = "An error has occured";
            }

            

        }
    }
}
