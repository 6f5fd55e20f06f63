namespace ValvoLio.WebApplication
{
    public partial class Error
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Literal Message;
    }
}
