namespace ValvoLio.WebApplication
{
    public partial class _Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Telerik.Web.UI.RadScriptManager RadScriptManager1;
        protected global::Telerik.Web.UI.RadFormDecorator RadFormDecorator1;
        protected global::Telerik.Web.UI.RadAjaxManager RadAjaxManager1;
        protected global::System.Web.UI.WebControls.Image imgLogo;
        protected global::Telerik.Web.UI.RadComboBox ddSelectLang;
        protected global::System.Web.UI.WebControls.Label lbSearchIn;
        protected global::Telerik.Web.UI.RadComboBox ddSearchIn;
        protected global::Telerik.Web.UI.RadTabStrip RadTabStrip2;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.Label lbSearchText_msg;
        protected global::Telerik.Web.UI.RadTextBox txtSearchText_msg;
        protected global::System.Web.UI.WebControls.Label lbIn;
        protected global::System.Web.UI.WebControls.Label lbExt;
        protected global::Telerik.Web.UI.RadComboBox ddIn;
        protected global::Telerik.Web.UI.RadTextBox txtExt;
        protected global::System.Web.UI.WebControls.Label lbTo_msg;
        protected global::Telerik.Web.UI.RadTextBox txtTo_msg;
        protected global::System.Web.UI.WebControls.Label lbFrom_msg;
        protected global::Telerik.Web.UI.RadTextBox txtFrom_msg;
        protected global::System.Web.UI.WebControls.Button btnSearch_msg;
        protected global::System.Web.UI.WebControls.Button btnClear_msg;
        protected global::System.Web.UI.WebControls.CheckBox chkSentAfter_msg;
        protected global::Telerik.Web.UI.RadDatePicker dtSentAfter;
        protected global::System.Web.UI.WebControls.CheckBox chkSentBefore_msg;
        protected global::Telerik.Web.UI.RadDatePicker dtSentBefore;
        protected global::System.Web.UI.WebControls.Label lbPeriodFrom_msg;
        protected global::Telerik.Web.UI.RadComboBox ddPeriodFrom;
        protected global::System.Web.UI.WebControls.Label lbSort;
        protected global::Telerik.Web.UI.RadComboBox ddSort;
        protected global::Telerik.Web.UI.RadMultiPage RadMultiPage1;
        protected global::Telerik.Web.UI.RadPageView pageSearchMessages;
        protected global::Telerik.Web.UI.RadGrid gridMsg;
        protected global::Telerik.Web.UI.RadPageView pageSearchAttachments;
        protected global::Telerik.Web.UI.RadGrid gridAtt;
        protected global::System.Web.UI.WebControls.Label lbErrorMessage;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton HiddenPopupButton;
        protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender1;
        protected global::System.Web.UI.WebControls.Panel msgLicenseExpired;
        protected global::System.Web.UI.WebControls.Label lbLicenseExpired;
    }
}
