namespace ValvoLio.WebApplication.WS {
    
    
    public partial class GetBinary {
        
        /// <summary>
        /// form1 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
