namespace ValvoLio.WebApplication
{
    public partial class GetBinary
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
