/*
 * Installs, upgrades and removes the product on a Windows host. It registers services with sc.exe
 * and the web site with appcmd.exe, creates the archive database on SQL Server, writes settings to
 * that database and the registry, and starts or stops the services. Every public job catches its
 * own exceptions, stores the latest one in _LastError for GetLastError, and reports failure
 * through its return value; Install keeps a local step value that names the stage that was
 * running. Progress goes to the trace and, when the caller passed a list view handle, is also
 * appended there through Win32 messages. The Services table drives registration, removal and
 * start/stop alike.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.ServiceProcess;
using Microsoft.Win32;

using ValvoLio.Management.Accounts;
using ValvoLio.Management.Databases;
using ValvoLio.Management.Localization;
using Vision.Common.Storage;
using Vision.Tiers.Business;

namespace ValvoLio.Management
{
    /// <summary>
    /// The setup of the product on a machine. Each job keeps its error for GetLastError instead of
    /// throwing it at the installer.
    /// </summary>
    public static partial class Configuration
    {
        /// <summary>
        /// The installer combines these bits. InstallIndexService selects two entries of Services,
        /// and X64 only chooses the appcmd path. For example, options 9 (InstallExchangeService |
        /// InstallWeb) register the Exchange service and the site.
        /// </summary>
        [Flags]
        public enum SetupOptions
        {
            InstallExchangeService = 1,
            InstallIndexService = 2,
            InstallManagementService = 4,
            InstallWeb = 8,
            X64 = 16
        }

        /// <summary>
        /// TestSQLInstance returns OK, ConnectionFailed or NotSysAdmin;
        /// TestSQLInstanceForValvoLioDB returns OK, ConnectionFailed or NoValvoLioDB.
        /// </summary>
        public enum ReturnValueEnum
        {
            OK,
            ConnectionFailed,
            NotSysAdmin,
            NoValvoLioDB
        }

        /// <summary>
        /// The step of the setup that failed.
        /// </summary>
        public enum enSetupRetVal
        {
            OK,
            FilesFailed,
            ServicesFailed,
            WebFailed,
            DatabaseFailed
        }

        /// <summary>
        /// One entry of the service table: the option bit that registers it, the name that sc.exe
        /// and ServiceController use and that also serves as the display name, and the executable
        /// file relative to the install root.
        /// </summary>
        private class Service
        {
            internal SetupOptions Option;
            internal string Name;
            internal string File;

            internal Service(SetupOptions option, string name, string file)
            {
                Option = option;
                Name = name;
                File = file;
            }
        }

        /// <summary>
        /// Each job walks this table in order, so services are registered, started, stopped and
        /// deleted in this sequence.
        /// </summary>
        private static readonly Service[] Services = new Service[]
        {
            new Service(SetupOptions.InstallExchangeService, "ValvoLio Exchange Service", "Vision.Service.ESM.exe"),
            new Service(SetupOptions.InstallIndexService, "ValvoLio Content Indexing Service", "Vision.Content.Indexing.Service.exe"),
            new Service(SetupOptions.InstallIndexService, "ValvoLio Content Search Service", "Vision.Content.Search.Service.exe"),
            new Service(SetupOptions.InstallManagementService, "ValvoLio Management Service", "ValvoLio.Management.Service.exe")
        };

        private const string DatabaseName = "ValvoLio";
        private const string WebSiteName = "ValvoLio";
        /// <summary>
        /// Install creates or opens this key under HKEY_LOCAL_MACHINE.
        /// </summary>
        private const string SettingsKey = @"SOFTWARE\ValvoLio";

        // Exit codes of sc.exe and appcmd.exe that leave the wanted state in place.
        private const int ServiceExists = 1073;
        /// <summary>
        /// Accepted by UnInstall's sc delete, so a service that was never registered doesn't fail
        /// the removal.
        /// </summary>
        private const int ServiceDoesNotExist = 1060;
        /// <summary>
        /// Accepted by Install's add site, so a rerun over an existing site carries on.
        /// </summary>
        private const int SiteExists = 183;
        /// <summary>
        /// Accepted by UnInstall's delete site when no site was ever made.
        /// </summary>
        private const int SiteNotFound = 1168;

        /// <summary>
        /// List-view messages used to append progress lines to the installer's details list.
        /// </summary>
        private const int LVM_GETITEMCOUNT = 0x1004;
        private const int LVM_ENSUREVISIBLE = 0x1013;
        private const int LVM_INSERTITEMW = 0x104D;
        private const int LVIF_TEXT = 1;

        /// <summary>
        /// Leading fields of the Win32 LVITEM, in their native order; CharSet.Unicode marshals
        /// pszText as a wide string, as LVM_INSERTITEMW expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct LVITEM
        {
            public int mask;
            public int iItem;
            public int iSubItem;
            public int state;
            public int stateMask;
            public string pszText;
            public int cchTextMax;
            public int iImage;
            public IntPtr lParam;
        }

        /// <summary>
        /// Overload for messages that pass an LVITEM by reference.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, ref LVITEM item);

        /// <summary>
        /// Overload for messages whose parameters are plain integers.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        /// <summary>
        /// Install writes this to the database as the application identifier, in Guid's default
        /// string form.
        /// </summary>
        public static readonly Guid IID_ValvoLio = Vision.Common.IID.Identifiers.IID_ValvoLio;

        /// <summary>
        /// Holds the exception of the latest failed job; a job that succeeds leaves it unchanged,
        /// so read it only after a failure return.
        /// </summary>
        private static Exception _LastError;
        /// <summary>
        /// Install, Upgrade and UnInstall set this and it keeps its value afterwards, so
        /// ReleaseAssemblies reports to the last list given, or only to the trace while the handle
        /// is zero.
        /// </summary>
        private static IntPtr _DetailsView = IntPtr.Zero;

        public static Exception GetLastError()
        {
            return _LastError;
        }

        /// <summary>
        /// Reports the progress of the setup, in the installer's details list when it gave one.
        /// </summary>
        internal static void NotifyCallBackObject(string text)
        {
            Trace.WriteLine(text);
            if (_DetailsView != IntPtr.Zero)
            {
                LVITEM item = new LVITEM();
                item.mask = LVIF_TEXT;
                // Inserting at the current item count appends the line after the last one.
                item.iItem = SendMessage(_DetailsView, LVM_GETITEMCOUNT, 0, 0);
                item.pszText = text;
                // LVM_INSERTITEMW returns the new item's index, which LVM_ENSUREVISIBLE then
                // scrolls into view.
                SendMessage(_DetailsView, LVM_ENSUREVISIBLE, SendMessage(_DetailsView, LVM_INSERTITEMW, 0, ref item), 0);
            }
        }

        /// <summary>
        /// Registers the chosen services and the web site, creates the archive database and writes
        /// the settings, then starts the services. The host steps come first: they fail at once
        /// without the rights, before the database is made.
        /// </summary>
        public static enSetupRetVal Install(IntPtr hwnd, string sqlInstance, string installRoot, SetupOptions options,
            string websiteHostHeader, string attachmentsDir, int languageID, IntPtr detailsView)
        {
            _DetailsView = detailsView;
            // step names the stage that is running when an exception is caught, and becomes the
            // return value; each assignment below moves it on to the next stage.
            enSetupRetVal step = enSetupRetVal.FilesFailed;
            try
            {
                // CreateDirectory does nothing for a folder that already exists.
                Directory.CreateDirectory(installRoot);
                Directory.CreateDirectory(attachmentsDir);

                step = enSetupRetVal.ServicesFailed;
                foreach (Service service in Services)
                {
                    if ((options & service.Option) != 0)
                    {
                        NotifyCallBackObject(string.Format(Localized.GetText(Localized.TextString.Setup_RegisteringService), service.Name));
                        // The binPath value wraps the exe path in escaped quotes so that a path
                        // with spaces stays one token, followed by /S. For the management service
                        // under C:\Program Files\ValvoLio it reads "C:\Program
                        // Files\ValvoLio\ValvoLio.Management.Service.exe" /S. sc.exe needs the
                        // space after each '='.
                        RunTool("sc.exe", string.Format("create \"{0}\" binPath= \"\\\"{1}\\\" /S\" start= auto DisplayName= \"{0}\"",
                            service.Name, Path.Combine(installRoot, service.File)), ServiceExists);
                    }
                }

                step = enSetupRetVal.WebFailed;
                if ((options & SetupOptions.InstallWeb) != 0)
                {
                    NotifyCallBackObject(string.Format(Localized.GetText(Localized.TextString.Setup_CreatingWebSite), WebSiteName));
                    // Binds HTTP on port 80 of every address for the given host header, serving
                    // the Web folder under the install root.
                    RunTool(AppCmd((options & SetupOptions.X64) != 0), string.Format("add site /name:\"{0}\" /bindings:\"http/*:80:{1}\" /physicalPath:\"{2}\"",
                        WebSiteName, websiteHostHeader, Path.Combine(installRoot, "Web")), SiteExists);
                }

                step = enSetupRetVal.DatabaseFailed;
                // Runs only after the host steps have succeeded; it rejects a user who is not
                // sysadmin on the server.
                SetupDatabase(sqlInstance, (options & SetupOptions.InstallWeb) != 0);

                NotifyCallBackObject(string.Format(Localized.GetText(Localized.TextString.Setup_WritingSettings), DatabaseName));
                // Points the business tier at the new database before the values below are written
                // into it.
                BTBase.SetConnectionString(new MSSQLMasterDatabase(sqlInstance, DatabaseName).Connection);
                ConfigurationValues.Write(ConfigurationTags.AppValvoLioIdentifier, IID_ValvoLio.ToString());
                ConfigurationValues.Write(ConfigurationTags.AppValvoLioVersion, Version);
                ConfigurationValues.Write(ConfigurationTags.AppAttachmentDataLocation, attachmentsDir);
                // Stored with the invariant culture, so a languageID of 1033 is written as "1033"
                // whatever the machine's locale.
                ConfigurationValues.Write(ConfigurationTags.AppPreferedCulture, languageID.ToString(CultureInfo.InvariantCulture));
                // The console moves to the install folder and shows its quick guide on its first run.
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SettingsKey))
                {
                    key.SetValue("CurrentDirFirstTime", installRoot);
                }

                // A failure while starting the services reports ServicesFailed again, even though
                // the database is already set up by then.
                step = enSetupRetVal.ServicesFailed;
                ControlServices(true);
                return enSetupRetVal.OK;
            }
            catch (Exception ex)
            {
                _LastError = ex;
                return step;
            }
        }

        /// <summary>
        /// After the installer has replaced the files: the database gets the new version and the
        /// services are started again.
        /// </summary>
        public static enSetupRetVal Upgrade(string installRoot, bool isX64, int languageID, IntPtr detailsView)
        {
            _DetailsView = detailsView;
            // Unlike Install, this sets no connection string before writing the version.
            enSetupRetVal step = enSetupRetVal.DatabaseFailed;
            try
            {
                NotifyCallBackObject(string.Format(Localized.GetText(Localized.TextString.Setup_WritingSettings), DatabaseName));
                ConfigurationValues.Write(ConfigurationTags.AppValvoLioVersion, Version);

                step = enSetupRetVal.ServicesFailed;
                ControlServices(true);
                return enSetupRetVal.OK;
            }
            catch (Exception ex)
            {
                _LastError = ex;
                return step;
            }
        }

        /// <summary>
        /// Removes the services and the web site; the archive database is kept.
        /// </summary>
        public static bool UnInstall(int languageID, IntPtr detailsView)
        {
            _DetailsView = detailsView;
            try
            {
                // The services are stopped first. Then every service in the table is deleted,
                // whatever options the install used; one that isn't registered returns the
                // accepted code.
                ControlServices(false);
                foreach (Service service in Services)
                {
                    NotifyCallBackObject(string.Format(Localized.GetText(Localized.TextString.Setup_RemovingService), service.Name));
                    RunTool("sc.exe", string.Format("delete \"{0}\"", service.Name), ServiceDoesNotExist);
                }
                NotifyCallBackObject(string.Format(Localized.GetText(Localized.TextString.Setup_RemovingWebSite), WebSiteName));
                // No options are given here, so the appcmd path follows the bitness of Windows.
                RunTool(AppCmd(Environment.Is64BitOperatingSystem), string.Format("delete site \"{0}\"", WebSiteName), SiteNotFound);
                return true;
            }
            catch (Exception ex)
            {
                _LastError = ex;
                return false;
            }
        }

        /// <summary>
        /// Stops the services, so that the installer can replace or remove their files.
        /// </summary>
        public static void ReleaseAssemblies(int languageID, IntPtr hwnd)
        {
            // Errors are only recorded here; the caller gets no return value and must read
            // GetLastError.
            try
            {
                ControlServices(false);
            }
            catch (Exception ex)
            {
                _LastError = ex;
            }
        }

        /// <summary>
        /// Whether the SQL Server answers within the time and the current user may set up the database.
        /// </summary>
        public static ReturnValueEnum TestSQLInstance(IntPtr hwnd, string sqlInstance, int timeoutSeconds)
        {
            try
            {
                // Any exception from opening or querying the server gives ConnectionFailed.
                MSSQLServer server = MSSQLServer.Open(sqlInstance, timeoutSeconds);
                if (!server.IsSysAdmin)
                {
                    // The error names the current user and the server, for the installer to show.
                    _LastError = NotSysAdmin(server);
                    return ReturnValueEnum.NotSysAdmin;
                }
                return ReturnValueEnum.OK;
            }
            catch (Exception ex)
            {
                _LastError = ex;
                return ReturnValueEnum.ConnectionFailed;
            }
        }

        /// <summary>
        /// OK when one of the databases on the SQL Server is an archive database.
        /// </summary>
        public static ReturnValueEnum TestSQLInstanceForValvoLioDB(string sqlInstance)
        {
            try
            {
                // Each database on the server is checked in turn, and the first archive database
                // found ends the search with OK.
                foreach (string name in MSSQLServer.Open(sqlInstance).GetRows("SELECT name FROM master.dbo.sysdatabases", "name"))
                {
                    if (new MSSQLMasterDatabase(sqlInstance, name).IsValvoLioDB)
                        return ReturnValueEnum.OK;
                }
                return ReturnValueEnum.NoValvoLioDB;
            }
            catch (Exception ex)
            {
                _LastError = ex;
                return ReturnValueEnum.ConnectionFailed;
            }
        }

        /// <summary>
        /// The SQL Server of the connection setting an earlier setup wrote; "" without one.
        /// </summary>
        public static string ExistingSQLServerSetup(int languageID, IntPtr hwnd)
        {
            try
            {
                DbConnectionStringBuilder setting = new DbConnectionStringBuilder();
                setting.ConnectionString = BTBase.GetConnectionString();
                object server;
                // DbConnectionStringBuilder doesn't map keyword synonyms, so both spellings are
                // tried; a string with neither key falls through to "".
                if (setting.TryGetValue("Data Source", out server) || setting.TryGetValue("Server", out server))
                    return Convert.ToString(server);
            }
            catch (Exception ex)
            {
                _LastError = ex;
            }
            // This is also reached after a caught error, which is left in _LastError.
            return "";
        }

        private static string Version
        {
            // The four-part version of this assembly, which Install and Upgrade write as the
            // AppValvoLioVersion setting.
            get { return typeof(Configuration).Assembly.GetName().Version.ToString(); }
        }

        private static SqlDatabaseSetupException NotSysAdmin(MSSQLServer server)
        {
            return new SqlDatabaseSetupException(string.Format(Localized.GetText(Localized.TextString.SQLServer_CurrentUserIsNotSysAdminOnServer), server.CurrentUser, server.Name), null);
        }

        /// <summary>
        /// Creates the archive database when missing; the services' account (LocalSystem), and the
        /// web site's (NetworkService) with the web, become its owners.
        /// </summary>
        private static void SetupDatabase(string sqlInstance, bool web)
        {
            MSSQLServer server = MSSQLServer.Open(sqlInstance);
            // When called from Install, this throw makes Install return DatabaseFailed.
            if (!server.IsSysAdmin)
                throw NotSysAdmin(server);

            NotifyCallBackObject(string.Format(Localized.GetText(Localized.TextString.Setup_CreatingDatabase), DatabaseName, sqlInstance));
            // The name is passed as a parameter and bracketed by QUOTENAME into the dynamic CREATE
            // DATABASE. That statement runs only while DB_ID finds no such database, so a rerun
            // keeps the existing one.
            using (SqlCommand command = new SqlCommand("DECLARE @Sql nvarchar(300) SET @Sql = N'CREATE DATABASE ' + QUOTENAME(@Name) IF DB_ID(@Name) IS NULL EXEC (@Sql)"))
            {
                command.Parameters.AddWithValue("@Name", DatabaseName);
                server.Execute(command);
            }

            MSSQLMasterDatabase database = new MSSQLMasterDatabase(sqlInstance, DatabaseName);
            using (Account account = new Account(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null), null, null))
            {
                database.SetDBOwner(account);
            }
            if (web)
            {
                using (Account account = new Account(new SecurityIdentifier(WellKnownSidType.NetworkServiceSid, null), null, null))
                {
                    database.SetDBOwner(account);
                }
            }
        }

        /// <summary>
        /// Starts, or stops, each service that is registered on this machine and waits for it.
        /// </summary>
        private static void ControlServices(bool start)
        {
            // The wait targets Running when starting and Stopped when stopping; a service already
            // in that state is skipped without a message.
            ServiceControllerStatus wanted = start ? ServiceControllerStatus.Running : ServiceControllerStatus.Stopped;
            foreach (Service service in Services)
            {
                using (ServiceController controller = new ServiceController(service.Name))
                {
                    ServiceControllerStatus status;
                    try
                    {
                        status = controller.Status;
                    }
                    catch (InvalidOperationException)
                    {
                        // Not registered.
                        continue;
                    }
                    if (status == wanted)
                        continue;

                    NotifyCallBackObject(string.Format(Localized.GetText(start ? Localized.TextString.Setup_StartingService : Localized.TextString.Setup_StoppingService), service.Name));
                    if (start)
                        controller.Start();
                    else
                        controller.Stop();
                    // A service that doesn't reach the state within a minute throws
                    // System.ServiceProcess.TimeoutException, which ends the job and leaves the
                    // later services in the table untouched.
                    controller.WaitForStatus(wanted, TimeSpan.FromMinutes(1));
                }
            }
        }

        /// <summary>
        /// IIS's appcmd; a 64-bit Windows hands the installer's 32-bit process its own System32
        /// unless it asks for Sysnative.
        /// </summary>
        private static string AppCmd(bool x64)
        {
            // For example, with Windows in C:\Windows and x64 set, the path is
            // C:\Windows\Sysnative\inetsrv\appcmd.exe.
            return Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), x64 ? "Sysnative" : "System32"), "inetsrv"), "appcmd.exe");
        }

        /// <summary>
        /// Runs a tool of the Windows host; an exit code other than 0 and the accepted one throws
        /// with the tool's output.
        /// </summary>
        private static void RunTool(string file, string arguments, int acceptedExitCode)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, arguments);
            // UseShellExecute must be false for the output to be redirected.
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.RedirectStandardOutput = true;
            using (Process process = Process.Start(info))
            {
                // The output is read to its end before WaitForExit, so a tool that fills the pipe
                // can't block waiting for a reader; standard error isn't captured.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0 && process.ExitCode != acceptedExitCode)
                    throw new InvalidOperationException(file + " " + arguments + ": " + output.Trim());
            }
        }
    }

    /// <summary>
    /// Configuration values written into the archive database.
    /// </summary>
    public static class ConfigurationValues
    {
        /// <summary>
        /// Each call opens its own BTConfiguration and commits one tag, so values written before a
        /// failing call stay written.
        /// </summary>
        public static void Write(Vision.Common.Storage.ConfigurationTags tag, string value)
        {
            using (Vision.Tiers.Business.BTConfiguration configuration = new Vision.Tiers.Business.BTConfiguration())
            {
                configuration.SetTagValue(tag, value);
                configuration.Commit();
            }
        }
    }
}
