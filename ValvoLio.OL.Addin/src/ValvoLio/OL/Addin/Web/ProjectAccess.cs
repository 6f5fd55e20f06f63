using ValvoLio.OL.Addin.WebService.PB;

namespace ValvoLio.OL.Addin.Web
{
    /// <summary>
    /// Access to the Project Binder's web service as the signed-in user.
    /// </summary>
    static class ProjectAccess
    {
        /// <summary>
        /// A new proxy on each call, at the address of the settings; the caller disposes it.
        /// </summary>
        internal static Project ProjectWebAccessor
        {
            get
            {
                // The setting is read before the proxy is made (see Setup).
                string url = Setup.ProjectBinderUrl;
                Project access = new Project();
                if (url != null)
                    access.Url = url;
                access.UseDefaultCredentials = true;
                return access;
            }
        }
    }
}
