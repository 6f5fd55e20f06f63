// Stand-in for the AJAX Control Toolkit (not served here): the modal popup. The popup panel is
// declared hidden; the extender shows it when its target is clicked, or at once when the server
// called Show() for this response.
using System.Web.UI;

namespace AjaxControlToolkit
{
	public class ModalPopupExtender : Control
	{
		private bool _Show;

		public string TargetControlID { get; set; }

		public string PopupControlID { get; set; }

		public void Show()
		{
			_Show = true;
		}

		protected override void Render(HtmlTextWriter writer)
		{
			Control target = NamingContainer.FindControl(TargetControlID);
			Control popup = NamingContainer.FindControl(PopupControlID);
			string show = "document.getElementById('" + popup.ClientID + "').style.display='block';";
			writer.Write("<script type=\"text/javascript\">");
			writer.Write("document.getElementById('" + target.ClientID + "').onclick=function(){" + show + "};");
			if (_Show)
				writer.Write(show);
			writer.Write("</script>");
		}
	}
}
