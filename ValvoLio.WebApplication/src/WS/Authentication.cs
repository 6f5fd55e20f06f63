/*
 * Base page that ties each request to a PTSession kept in the ASP.NET session under "UserSession".
 * OnInit runs the base init and then CheckAuthentication. That check accepts a stored session that
 * matches the current user; otherwise it logs on once and checks again, answering 401 if the check
 * still fails.
 */
#region Usings
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Security.Principal;
using Vision.Tiers.Presentation.Logins;
#endregion

namespace ValvoLio.WebApplication.WS
{
    public abstract class Authentication : System.Web.UI.Page
    {
        protected PTSession UserSession
        {
            get
            {
                if (Session["UserSession"] != null)
                {
                    return Session["UserSession"] as PTSession;
                }
                return null;
            }
        }
        /// <summary>
        /// A Windows principal logs on with its WindowsIdentity, and any other principal uses the
        /// parameterless login. Whatever Login returns is stored, and the next Authenticated check
        /// decides whether it is usable.
        /// </summary>
        private void Logon()
        {
            PTSession session = null;

            if (User is WindowsPrincipal)
            {
                session = PTSession.Login((User as WindowsPrincipal).Identity as WindowsIdentity);
            }
            else
            {
                session = PTSession.Login();
            }

            EnableSession(session);
        }
        private void EnableSession(PTSession s)
        {
            Session["UserSession"] = s;
        }
        /// <summary>
        /// A system-admin session always passes. For a Windows user, the stored session must equal
        /// an identifier built from the current identity, so a session created for another Windows
        /// account is rejected and replaced by a new logon. For other principals, any stored
        /// session passes.
        /// </summary>
        private bool Authenticated
        {
            get
            {
                if (UserSession != null)
                {
                    if (UserSession is PTSystemAdminSession)
                    {
                        return true;
                    }

                    if (User is WindowsPrincipal)
                    {
                        PTWindowsIdentifier id = new PTWindowsIdentifier((User as WindowsPrincipal).Identity as WindowsIdentity);
                        return UserSession.Equals(id);
                    }
                    else
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            CheckAuthentication();
        }
        protected HtmlForm b;

        protected bool CheckAuthentication()
        {
            if (!Authenticated)
            {
                Logon();
            }

            if (!Authenticated)
            {
                Response.StatusCode = (int)System.Net.HttpStatusCode.Unauthorized;
                return false;
            }

            return true;
        }




    }
}
