// Plays the NSIS installer's part: calls NSIS.InstallCode page by page, as the installer script
// does, with the values its pages pass, and prints each result.
using System;
using System.Diagnostics;
using NSIS;
using Vision.Common.Storage;
using Vision.Tiers.Business;

namespace Installer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // The setup's progress lines, which the installer shows in its details list.
            Trace.Listeners.Add(new ConsoleTraceListener());

            // Directory page.
            string installRoot = InstallCode.EnsureStringEndsWithValvoLio(System.IO.Path.GetTempPath());
            Console.WriteLine("Install folder: " + installRoot);

            // SQL Server page: the server of an earlier setup is offered and tested.
            string sqlInstance = InstallCode.ExistingSQLServer();
            Console.WriteLine("ExistingSQLServer: " + sqlInstance);
            int available = InstallCode.IsSQLInstanceAvailable(0, sqlInstance, 5, "Connecting to " + sqlInstance + "...", "ValvoLio Setup");
            Console.WriteLine("IsSQLInstanceAvailable: " + available + (available != 0 ? " (" + InstallCode.GetLastErrorMessage() + ")" : ""));
            Console.WriteLine("TestSQLInstanceForValvoLioDB: " + InstallCode.TestSQLInstanceForValvoLioDB(sqlInstance));

            // Licence page: the key typed in is activated, and kept in the database in any case.
            string key = args.Length > 0 ? args[0] : "XXXXX-XXXXX-XXXXX-XXXXX";
            Console.WriteLine("ActivateLicenseKey: " + InstallCode.ActivateLicenseKey(key));
            Console.WriteLine("GetValidLicenseKey: \"" + InstallCode.GetValidLicenseKey() + "\"");
            InstallCode.WriteLicenseKeyInDB(key);
            using (BTConfiguration configuration = new BTConfiguration(true))
                Console.WriteLine("WriteLicenseKeyInDB, read back: " + configuration.GetTagValue(ConfigurationTags.SN));

            // Components page, then the install: web, Exchange and indexing services, no management service.
            int result = InstallCode.Install(0, Environment.Is64BitOperatingSystem ? 1 : 0, sqlInstance, installRoot, 1033,
                "archive.example.com", installRoot + "\\Attachments", 1, 1, 1, 0, IntPtr.Zero);
            Console.WriteLine("Install: " + result + (result != 0 ? " (" + InstallCode.GetLastErrorMessage() + ")" : ""));
        }
    }
}
