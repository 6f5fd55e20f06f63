// Stand-in for Telerik UI for ASP.NET AJAX (a paid library, not used here): the page-level managers.
// The script manager is ASP.NET's own; the form decorator and the AJAX manager add no script here, so
// pages post back in full.
using System.Web.UI;

namespace Telerik.Web.UI
{
	public class RadScriptManager : ScriptManager
	{
	}

	public class RadFormDecorator : Control
	{
	}

	public class RadAjaxManager : Control
	{
	}
}
