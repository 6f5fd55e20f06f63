using System;
using System.Configuration;
using Microsoft.Office.Core;
using Microsoft.Win32;

namespace ValvoLio.OL.Addin
{
    /// <summary>
    /// The add-in's settings: the position of its toolbar in explorers and inspectors, kept per user
    /// in the registry, and the addresses of the web services it calls, from the host's settings.
    /// </summary>
    static class Setup
    {
        private const string KeyName = @"Software\ValvoLio\Outlook Add-in";

        private static readonly string _WebServiceUrl;
        private static readonly string _ProjectBinderUrl;

        /// <summary>
        /// The addresses are read once, when the settings are first used (loading the toolbar): under
        /// Mono the first web service proxy takes the host's application settings out of reach.
        /// </summary>
        static Setup()
        {
            _WebServiceUrl = Setting("ValvoLioWebService");
            _ProjectBinderUrl = Setting("ProjectBinderWebService");
        }

        /// <summary>
        /// The archive's web service (Service.asmx); null leaves the proxy's own address.
        /// </summary>
        internal static string WebServiceUrl
        {
            get { return _WebServiceUrl; }
        }

        /// <summary>
        /// The Project Binder's web service (Project.asmx); null leaves the proxy's own address.
        /// </summary>
        internal static string ProjectBinderUrl
        {
            get { return _ProjectBinderUrl; }
        }

        /// <summary>
        /// An environment variable of the name wins over the application setting.
        /// </summary>
        private static string Setting(string name)
        {
            return Environment.GetEnvironmentVariable(name) ?? ConfigurationManager.AppSettings[name];
        }

        /// <summary>
        /// Gives -1 for each value never saved.
        /// </summary>
        internal static void GetCommandBarPosition(bool inspector, out int top, out int left, out int row)
        {
            string prefix = inspector ? "Inspector" : "Explorer";
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyName))
            {
                top = key == null ? -1 : (int)key.GetValue(prefix + "Top", -1);
                left = key == null ? -1 : (int)key.GetValue(prefix + "Left", -1);
                row = key == null ? -1 : (int)key.GetValue(prefix + "Row", -1);
            }
        }

        internal static void SaveCommandBarPosition(CommandBar bar, bool inspector)
        {
            string prefix = inspector ? "Inspector" : "Explorer";
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName))
            {
                key.SetValue(prefix + "Top", bar.Top);
                key.SetValue(prefix + "Left", bar.Left);
                key.SetValue(prefix + "Row", bar.RowIndex);
            }
        }
    }
}
