namespace ValvoLio.WebApplication {
    
    
    public partial class Preview {
        
        /// <summary>
        /// Head1 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        
        /// <summary>
        /// form1 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        
        /// <summary>
        /// ScriptManager1 control.
        /// </summary>
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        
        /// <summary>
        /// lbSent control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lbSent;
        
        /// <summary>
        /// ltSent control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Literal ltSent;
        
        /// <summary>
        /// lbFrom control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lbFrom;
        
        /// <summary>
        /// ltFrom control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Literal ltFrom;
        
        /// <summary>
        /// lbTo control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lbTo;
        
        /// <summary>
        /// ltTo control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Literal ltTo;
        
        /// <summary>
        /// lbCC control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lbCC;
        
        /// <summary>
        /// ltCC control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Literal ltCC;
        
        /// <summary>
        /// lbBCC control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lbBCC;
        
        /// <summary>
        /// ltBCC control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Literal ltBCC;
        
        /// <summary>
        /// lbSubject control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lbSubject;
        
        /// <summary>
        /// ltSubject control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Literal ltSubject;
        
        /// <summary>
        /// repeaterAttachments control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Repeater repeaterAttachments;
        
        /// <summary>
        /// ltBody control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Literal ltBody;
        
        /// <summary>
        /// HiddenPopupButton control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlInputButton HiddenPopupButton;
        
        /// <summary>
        /// ModalPopupExtender1 control.
        /// </summary>
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender1;
        
        /// <summary>
        /// msgLicenseExpired control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Panel msgLicenseExpired;
        
        /// <summary>
        /// lbLicenseExpired control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Label lbLicenseExpired;
    }
}
