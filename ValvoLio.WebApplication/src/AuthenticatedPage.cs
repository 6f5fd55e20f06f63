using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Principal;
using Vision.Common;
using Vision.Content.Indexing;
using Vision.Content.Indexing.Searches;
using Vision.Tiers;
using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.Folders;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Stores;

namespace ValvoLio.WebApplication
{
	/// <summary>
	/// Zusammenfassung für AuthenticatedPage.
	/// </summary>
	public class AuthenticatedPage : System.Web.UI.Page
	{

		#region Constructor

		public AuthenticatedPage()
		{

		}

		#endregion

		#region Eventhandlerblock

		/// <summary>
		/// Prüft vor dem rendern ob der Benutzer angemeldet ist
		/// </summary>
		protected virtual void Page_Load(object sender, EventArgs e)
		{
			// Any failure while checking or logging on, including a null session, surfaces as a
			// NotAuthenticatedException so callers handle a single type.
			try
			{
				CheckAuthentication();
			}
			catch
			{
				throw new NotAuthenticatedException();
			}
		}

		#endregion

		#region Eigenschaften

		public Vision.Tiers.Presentation.Logins.PTSession UserSession
		{
			// Logs on lazily on first access; returns null when the logon did not store a session.
			get
			{
				// gibt es gibt bereits eine Session
				if (Session["UserSession"] != null)
					return Session["UserSession"] as Vision.Tiers.Presentation.Logins.PTSession;

				// keine Session, anmelden
				Logon();

				// hat das Anmelden geklappt
				if (Session["UserSession"] != null)
					return Session["UserSession"] as Vision.Tiers.Presentation.Logins.PTSession;

				return null;
			}
		}

		#endregion

		#region Methoden

		/// <summary>
		/// Meldet den benutzer an
		/// </summary>
		protected void Logon()
		{
			// A Windows principal logs on with its own identity; any other principal uses the
			// argument-free login.
			if (this.User is System.Security.Principal.WindowsPrincipal)
				this.Session["UserSession"] = PTSession.Login(((System.Security.Principal.WindowsPrincipal)this.User).Identity as WindowsIdentity);
			else
				this.Session["UserSession"] = PTSession.Login();
		}

		/// <summary>
		/// Prüft ob der aufrufer der Seite authentifiziert ist
		/// </summary>
		protected void CheckAuthentication()
		{
			// A stale or mismatched session gets one fresh logon attempt before the request is
			// rejected.
			if (!Authenticated)
				Logon();
			if (!Authenticated)
				throw new Exception("Not Authenticated");
		}

		/// <summary>
		/// Gibt an ob der aufrufer der Seite authentifiziert ist
		/// </summary>
		protected bool Authenticated
		{
			get
			{
				if (UserSession != null)
				{
					// A system admin session is accepted without comparing identities.
					if (UserSession is PTSystemAdminSession)
						return true;
					else if (this.User is System.Security.Principal.WindowsPrincipal)
					{
						// Guards against a session created for a different Windows user than the
						// one now making the request.
						PTWindowsIdentifier pi = new PTWindowsIdentifier(((System.Security.Principal.WindowsPrincipal)this.User).Identity as WindowsIdentity);
						return (this.UserSession.Equals(pi));
					}
					else
						return true;
				}
				return (false);
			}
		}

		#endregion
	}
}
