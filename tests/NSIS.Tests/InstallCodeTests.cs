/*
 * Calls InstallCode's static entry points with the arguments the installer wizard passes, then
 * checks the integer return code and the exception that Configuration.GetLastError keeps for the
 * step that failed. The Install and Upgrade tests share the Root temp folder as the install root.
 * Several tests write to the archive database: the stored licence key and the database version.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using ValvoLio.License.Common;
using ValvoLio.Management;
using Vision.Common.Storage;
using Vision.Tiers.Business;
using Xunit;

namespace NSIS.Tests
{
    // The archive database is reached through the connection setting (Vision.Tiers.Data/db/create.sh);
    // no SQL Server, service control manager or IIS is to be had here, so those steps fail and say why.
    public class InstallCodeTests
    {
        /// <summary>
        /// Install root for Install and Upgrade; Install also has to create its Attachments
        /// subfolder.
        /// </summary>
        static readonly string Root = Path.Combine(Path.GetTempPath(), "NSIS.Tests");

        /// <summary>
        /// A forward slash comes back as a backslash, and an existing trailing separator is kept
        /// rather than doubled. The test for an existing name is case-sensitive: "C:\Apps\valvolio"
        /// gets "\ValvoLio" added, while "C:\Apps\MyValvoLio" is left as it is. An empty folder
        /// gives "ValvoLio" with no separator.
        /// </summary>
        [Theory]
        [InlineData("C:/Apps/", @"C:\Apps\ValvoLio")]
        [InlineData(@"C:\Apps\\", @"C:\Apps\\ValvoLio")]
        [InlineData(@"C:\Apps\MyValvoLio", @"C:\Apps\MyValvoLio")]
        [InlineData(@"C:\Apps\valvolio", @"C:\Apps\valvolio\ValvoLio")]
        [InlineData("", "ValvoLio")]
        public void InstallFolderEndsWithValvoLio(string folder, string expected)
        {
            Assert.Equal(expected, InstallCode.EnsureStringEndsWithValvoLio(folder));
        }

        // Only an argument of exactly 1 turns its part on; the first part chosen is the step that fails.
        [Theory]
        [InlineData(1, 0, 0, 0, 0, Configuration.enSetupRetVal.ServicesFailed, "ValvoLio Exchange Service")]
        [InlineData(0, 1, 0, 0, 0, Configuration.enSetupRetVal.ServicesFailed, "ValvoLio Content Indexing Service")]
        [InlineData(0, 0, 1, 0, 0, Configuration.enSetupRetVal.ServicesFailed, "ValvoLio Management Service")]
        [InlineData(0, 0, 0, 1, 1, Configuration.enSetupRetVal.WebFailed, "Sysnative")]
        [InlineData(2, -1, 2, 1, 2, Configuration.enSetupRetVal.WebFailed, "System32")]
        [InlineData(2, 2, 2, 2, 2, Configuration.enSetupRetVal.DatabaseFailed, "SqlException")]
        public void SetupOptionsFromTheWizardArguments(int exchange, int indexing, int management, int web, int x64,
            Configuration.enSetupRetVal expected, string error)
        {
            // The return value is the enSetupRetVal member as an int. The x64 argument also only
            // counts when it is exactly 1: the 64-bit case names "Sysnative" and the 2 case names
            // "System32".
            Assert.Equal((int)expected, InstallCode.Install(0, x64, "127.0.0.1", Root, 1033, "", Path.Combine(Root, "Attachments"),
                web, exchange, indexing, management, IntPtr.Zero));
            // The kept exception's text names the step that failed: the service's name, the system
            // folder, or "SqlException" when no part is chosen and the database step runs.
            Assert.Contains(error, Configuration.GetLastError().ToString());
            // The attachments folder exists even though every case fails, so Install creates it
            // before any of those steps.
            Assert.True(Directory.Exists(Path.Combine(Root, "Attachments")));
        }

        [Fact]
        public void MadeUpKeyIsRefusedWithItsErrorNumberAndKeptInTheDatabase()
        {
            const string key = "XXXXX-XXXXX-XXXXX-XXXXX";
            // The refusal is returned as the enum's number in text form, not its name.
            Assert.Equal(((int)enValidationError.KeyInvalid).ToString(), InstallCode.ActivateLicenseKey(key));
            Assert.Equal("", InstallCode.GetValidLicenseKey());

            // A key that activation refused is still written and can be read back under the SN
            // tag.
            InstallCode.WriteLicenseKeyInDB(key);
            using (BTConfiguration configuration = new BTConfiguration(true))
                Assert.Equal(key, configuration.GetTagValue(ConfigurationTags.SN));
        }

        [Fact]
        public void SqlServerOfTheSettingIsOfferedAndItsConnectionFailureReported()
        {
            string server = InstallCode.ExistingSQLServer();
            // The server offered is the one between "=" and ";" in the configured connection
            // string.
            Assert.Contains("=" + server + ";", BTBase.GetConnectionString());

            Assert.Equal((int)Configuration.ReturnValueEnum.ConnectionFailed, InstallCode.IsSQLInstanceAvailable(0, server, 1, "", ""));
            Assert.IsType<SqlException>(Configuration.GetLastError());
        }

        [Fact]
        public void UpgradeWritesTheVersionThenStopsAtTheServices()
        {
            ConfigurationValues.Write(ConfigurationTags.AppValvoLioVersion, "0.1");
            // Upgrade stops with ServicesFailed, but the database version already equals this
            // assembly's version, so the version is written before the services step.
            Assert.Equal((int)Configuration.enSetupRetVal.ServicesFailed, InstallCode.Upgrade(Root, 0, 1033, IntPtr.Zero));
            Assert.Equal(typeof(Configuration).Assembly.GetName().Version.ToString(), BTBase.DatabaseVersion);
        }

        [Fact]
        public void UninstallReportsTheServiceControlManagerFailure()
        {
            Assert.False(InstallCode.Uninstall(1033, IntPtr.Zero));
            Assert.NotEqual("", InstallCode.GetLastErrorMessage());
        }
    }
}
