using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.ComponentModel;

using ValvoLio.Management;

namespace NSIS
{
    public class InstallCode
    {

        //HelloWorld is just for testing
        public static void HelloWorld()
        {
            MessageBox.Show("Hello World");
        }

        //Install
        public static int Install(int nsisHWND, int IsX64, string SQLInstance, string InstallRoot, 
            int LanguageID,
            string WebsiteHostHeader, string AttachmentsDir,
            int InstallWeb, int InstallExchangeService, int InstallIndexingService, int InstallManagementService,
            IntPtr DetailsViewHandle)
        {
            // The flags start empty and each wizard argument adds its option only when it is
            // exactly 1, so any other value leaves that option out.
            Configuration.SetupOptions setupOptions = 0;

            if (InstallExchangeService == 1)
                setupOptions |= Configuration.SetupOptions.InstallExchangeService;

            if (InstallIndexingService == 1)
                setupOptions |= Configuration.SetupOptions.InstallIndexService;

            if (InstallManagementService == 1)
                setupOptions |= Configuration.SetupOptions.InstallManagementService;

            if (InstallWeb == 1)
                setupOptions |= Configuration.SetupOptions.InstallWeb;

            if (IsX64 == 1)
                setupOptions |= Configuration.SetupOptions.X64;

            try
            {
            
                // The installer window number is turned into a handle that Configuration.Install
                // can use.
                return (int)Configuration.Install(new IntPtr(nsisHWND), SQLInstance, InstallRoot, setupOptions, 
                    WebsiteHostHeader, AttachmentsDir,  LanguageID,
                    DetailsViewHandle); 
            
            }
            catch (Exception ex)
            {
                // The full exception text is shown to the user, and -1 tells the installer that
                // Install threw rather than returning a result.
                System.Windows.Forms.MessageBox.Show(ex.ToString());
                return -1;
            }
        }

        public static void ReleaseAssemblies(int LanguageID)
        {
            ValvoLio.Management.Configuration.ReleaseAssemblies(LanguageID, IntPtr.Zero);
        }

        //Upgrade starts the automatic upgrade process
        //returns: enSetupRetVal
        public static int Upgrade(string InstallRoot, int IsX64,  
            int LanguageID,
            IntPtr DetailsViewHandle)
        {
            // IsX64 is treated as true only when it equals 1.
            return (int)Configuration.Upgrade(InstallRoot, IsX64 == 1, LanguageID, DetailsViewHandle);
        }

        //Uninstall
        public static bool Uninstall(int LanguageID, IntPtr DetailsViewHandle)
        {
            return Configuration.UnInstall(LanguageID, DetailsViewHandle);
        }

        //CheckDotNet
        public static int CheckDotNet()
        {
            // This always reports 1 and does no check.
            return 1;
        }

        //use this function to activate a license key.
        //returns the encrypted license if the activation succeeded, otherwise the validation error code as a string
        public static string ActivateLicenseKey(string key)
        {
            string encryptedLic;
            ValvoLio.License.Client.License.LicenseValidator lv = new ValvoLio.License.Client.License.LicenseValidator();

            ValvoLio.License.Common.enValidationError ret =  lv.ActivateLicense(key, out encryptedLic);

            // Success returns the encrypted license and failure returns the numeric error code as
            // text, so the caller has to tell the two cases apart from the string itself.
            if (ret == ValvoLio.License.Common.enValidationError.kenVevNone)
                return encryptedLic;
            else
                return ((int)ret).ToString();
        }

        //use this function to check if a license key is installed.
        public static string GetValidLicenseKey()
        {
            return ValvoLio.License.Client.License.GetValidLicenseKey();
        }

        public static int IsSQLInstanceAvailable(int nsisHWND, string instance, int timeoutSec, string message, string title)
        {
            try
            {
                StatusForm status = new StatusForm();
                status.Show(title, message);

                    int result = (int)ValvoLio.Management.Configuration.TestSQLInstance(new IntPtr(nsisHWND), instance, timeoutSec);

                // The status form is closed only on success; when TestSQLInstance throws, control
                // goes to the catch block without closing it.
                status.Close();

                return result;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.ToString());
                // -1 marks an exception, as distinct from the values that TestSQLInstance itself
                // returns.
                return -1;
            }
        }

        //show a "list" of all SQL instances available on the network
        public static string SelectSQLServer(string caption, string initCaption, string okCaption, string cancelCaption, IntPtr parentWindow)
        {
            string result = "";

            using (ListServers form = new ListServers(caption, initCaption, okCaption, cancelCaption))
            {
                DialogResult r = DialogResult.None;
                // When a parent handle is passed, it is wrapped so the dialog is modal to the
                // installer window, and the handle is released afterwards so the wrapper does not
                // keep hold of a window it does not own.
                if (!IntPtr.Zero.Equals(parentWindow))
                {
                    NativeWindow w = new NativeWindow();
                    w.AssignHandle(parentWindow);
                    r = form.ShowDialog(w);
                    w.ReleaseHandle();
                }
                else
                {
                    r = form.ShowDialog();
                }

                if (r == DialogResult.OK)
                {
                    // The result stays "" when the user cancels, so an empty string means that no
                    // server was chosen.
                    result = form.SelectedServer;
                }

                form.Close();
            }

            return result;
        }

        public static string ExistingSQLServer()
        {
            return Configuration.ExistingSQLServerSetup(0, IntPtr.Zero);
        }

        //test if the selected SQL server instance already has a ValvoLio DB (This is the case if a ValvoLio client is already connected to this instance
        public static bool TestSQLInstanceForValvoLioDB(string sqlServer)
        {
            // Only ReturnValueEnum.OK counts as true, so every other result, errors included,
            // reads as false.
            return (Configuration.TestSQLInstanceForValvoLioDB(sqlServer) == Configuration.ReturnValueEnum.OK);
        }

        //replacement for the COM control used to show The license page
        public static bool ShowHTMLViewer(
                                   string Uri,
                                   string FinalPage,
                                   string TitleText,
                                   string OkButtonText,
                                   bool ShowCancelButton,
                                   string CancelButtonText,
                                   string CancelConfirmText,
                                   bool ShowConfirmCheckBox,
                                   string ConfirmCheckBoxText,
                                   string BackButtonText,
                                   string ForwardButtonText,
                                   string PrintButtonText,
                                   string SaveButtonText,
                                   int Width, int Height,
                                   int nsisHWND)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                HTMLViewer HtmlViewer = new HTMLViewer(Uri, FinalPage, TitleText, OkButtonText, ShowCancelButton, CancelButtonText, CancelConfirmText, 
                    ShowConfirmCheckBox, ConfirmCheckBoxText, BackButtonText, ForwardButtonText, PrintButtonText, SaveButtonText,
                    Width, Height);
                // The handle is assigned but never released here, unlike in SelectSQLServer.
                NativeWindow w = new NativeWindow();
                w.AssignHandle(new IntPtr(nsisHWND));

                if (HtmlViewer.ShowDialog(w) == System.Windows.Forms.DialogResult.OK)
                    return true;
                else
                    return false;
            }
            finally
            {
                // The wait cursor is reset in finally, so it is restored even when building or
                // showing the viewer throws.
                Cursor.Current =  Cursors.Default;
            }
        }

        public static void TestForm()
        {
            StatusForm test = new StatusForm();
            // The loop keeps calling Show on a single form so that repeated updates can be
            // exercised.
            for(int i = 0; i<100000;i++)
            {
                test.Show("", "Loop " + i.ToString());
            }

            test.Close();
        }

        //used if we need to return a custom-built error
        public static string GetLastErrorMessage()
        {
            return Configuration.GetLastError().Message;
        }

        public static string GetLastErrorStackTrace()
        {
            return Configuration.GetLastError().StackTrace;
        }

        //Helper function
        public static string EnsureStringEndsWithValvoLio(string Str)
        {
            // Backslashes are the only separator after this, so "C:/Apps/" and "C:\Apps\" give the
            // same result.
            Str = Str.Replace("/", "\\");
            // Only one trailing backslash is removed, so "C:\Apps\\" keeps one and then becomes
            // "C:\Apps\\ValvoLio".
            if (Str.EndsWith("\\"))
                Str = Str.Substring(0, Str.Length - 1);

            // The check is case-sensitive and does not look at path segments, so
            // "C:\Apps\MyValvoLio" is left as it is, while "C:\Apps\valvolio" becomes
            // "C:\Apps\valvolio\ValvoLio".
            if (!Str.EndsWith("ValvoLio"))
            {
                // An empty input turns into "ValvoLio" with no leading separator, for example ""
                // gives "ValvoLio" and "C:\Apps" gives "C:\Apps\ValvoLio".
                if(Str != "")
                {
                    Str += "\\";
                }
                Str += "ValvoLio";
            }

            return Str;
        }

        //ensure the key is stored in the database, because in same cases, the installation will fail
        //before activation is performed()
        public static void WriteLicenseKeyInDB(string LicenseKey)
        {
            // The key is written to configuration storage on its own, so that it is kept even when
            // activation never runs.
            ValvoLio.Management.ConfigurationValues.Write(Vision.Common.Storage.ConfigurationTags.SN, LicenseKey);
        }
    }
}
