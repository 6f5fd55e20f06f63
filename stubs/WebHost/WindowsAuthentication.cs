// Stand-in for IIS's Windows authentication, which Mono's ASP.NET does not do (its requests carry an
// empty GenericPrincipal): every request is made by the Windows account of the host process, whose
// token the sign-in stand-in (stubs/WindowsSignIn) maps to the account of WINDOWS_SIGNIN_ACCOUNT. Under
// Mono that principal is in the Administrators role when the process runs in the root group.
using System;
using System.Security.Principal;
using System.Web;

namespace WebHost
{
	public class WindowsAuthentication : IHttpModule
	{
		public void Init(HttpApplication application)
		{
			application.AuthenticateRequest += delegate
			{
				application.Context.User = new WindowsPrincipal(WindowsIdentity.GetCurrent());
			};
		}

		public void Dispose()
		{
		}
	}
}
