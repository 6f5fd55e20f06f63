using System;
using System.Web;

namespace ValvoLio.WebApplication
{
	/// <summary>
	/// Sends a request that fails with an unhandled exception to Error.aspx, which shows the
	/// exception's message from Session["Message"].
	/// </summary>
	public class Global : HttpApplication
	{
		protected void Application_Error(object sender, EventArgs e)
		{
			Exception ex = Server.GetLastError();
			// Without a session (web service, handlers) the default error response stays.
			if (ex == null || Context.Session == null)
				return;
			Session["Message"] = ex.GetBaseException().Message;
			Server.ClearError();
			Response.Redirect("~/Error.aspx", false);
		}
	}
}
