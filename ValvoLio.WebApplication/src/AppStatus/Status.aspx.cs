/*
 * Serves an admin status dashboard built from Telerik RadGrid and RadChart controls. Each grid
 * gets its rows in a NeedDataSource handler as a string Dictionary, with keys as labels and values
 * as cell text. The values come from formatting properties, each of which builds a fresh
 * PTApplication in the browser's preferred culture and turns empty results into &nbsp;. The two
 * charts are bound only on the first request, comparing unindexed with indexed messages and
 * non-single-instanced with single-instanced attachments. The license and product grids load only
 * when the posting control is the license grid. Common, shared with the other status pages, checks
 * access by Windows role, keeps per-thread license counters, and writes exceptions to the event
 * log when a registry switch is on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Web;
using System.Web.UI;

using ValvoLio.License.Client;
using ValvoLio.License.Common;
using ValvoLio.WebApplication.Properties;
using Telerik.Charting;
using Telerik.Web.UI;
using Vision.Common;
using Vision.Content.Indexing;
using Vision.Content.Indexing.Search;
using Vision.Tiers.Presentation;
using Vision.Tiers.Presentation.Application;

namespace ValvoLio.WebApplication.AppStatus
{
    /// <summary>
    /// Unlike the other status pages, this one rejects non-admins by throwing an exception rather
    /// than redirecting, so nothing is filled for them.
    /// </summary>
    public class Status : System.Web.UI.Page
    {
        // Used between events to indicate that an expire date check was done using the ending text "missing expire date"
        protected bool MissingExpireDateTimerHasRun = false;
        // Time timeout for checking missing expire date
        protected int MissingExpireDateTimout = 10; // seconds

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected RadScriptManager RadScriptManager1;
        protected RadGrid gridMailBoxes;
        protected RadGrid gridMessages;
        protected RadChart chartMsg;
        protected RadGrid gridAttachments;
        protected RadChart chartAtt;
        protected UpdatePanel UpdatePanel1;
        protected RadGrid gridLicense;
        protected RadGrid gridValvoLioServices;
        protected RadGrid gridFullTextIndex;
        protected RadGrid gridDatabase;
        protected RadGrid gridProduct;
        protected RadGrid gridMsgList;

        UpdatePanel UpdatePanel2 = new UpdatePanel();
        System.Web.UI.Timer timerLicenseData = new System.Web.UI.Timer();
        System.Web.UI.Timer timerProductData = new System.Web.UI.Timer();

        /// <summary>
        /// Walks the Accept-Language entries in order and keeps the first one the CultureInfo
        /// constructor accepts; the catch skips any entry it rejects. A neutral culture such as
        /// "en" becomes a specific one such as "en-US", so formatting gets a full culture. When no
        /// entry is usable, the server's current culture is returned.
        /// </summary>
        CultureInfo PageCulture
        {
            get
            {
                CultureInfo c = System.Globalization.CultureInfo.CurrentCulture;// For backup.
                if (Request.UserLanguages != null && Request.UserLanguages.Length > 0)
                {
                    foreach (string lang in Request.UserLanguages)
                    {
                        try
                        {
                            c = new CultureInfo(lang);

                            // Change to a specific culture if nesessary
                            if (c.IsNeutralCulture)
                            {
                                c = CultureInfo.CreateSpecificCulture(c.Name);
                            }
                        }
                        catch
                        {
                            continue;
                        }

                        break;
                    }
                }
                return c;
            }
        }

        /// <summary>
        /// Every access creates a new PTApplication, so a property that reads Apps twice, such as
        /// LastImport, builds two instances.
        /// </summary>
        Vision.Tiers.Presentation.Application.PTApplication Apps
        {
            get
            {
                return new Vision.Tiers.Presentation.Application.PTApplication(PageCulture);
            }
        }

        /// <summary>
        /// Charts are bound only on the first, non-postback request; grids get their data later
        /// through their NeedDataSource handlers.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Common c = new Common();
            if (!c.HasAdminAccess(this.User))
            {
                throw new Exception("No access");
            }
            if (!IsPostBack)
            {
                FillMsgChart();
                FillAttChart();
            }
        }

        /// <summary>
        /// Null or empty values become a non-breaking space entity, so the grid cell is never
        /// rendered empty.
        /// </summary>
        protected string NonEmpty(string val)
        {
            if (val == "" || val == null) return "&nbsp;";
            return val;
        }

        protected string MailBoxCount
        {
            // The "n0" format groups thousands and shows no decimals; for example, 1234567 in
            // en-US becomes "1,234,567".
            get { return NonEmpty(Apps.Status.MailBoxCount.ToString("n0", PageCulture)); }
        }

        protected string TotalMessageCount
        {
            get { return NonEmpty(Apps.Status.TotalMessageCount.ToString("n0", PageCulture)); }
        }

        protected string LastImport
        {
            get
            {
                // Only a time after DateTime.MinValue counts as a real import; otherwise the empty
                // string becomes &nbsp;. The "g" pattern gives a short date plus a short time in
                // the page culture.
                string val = Apps.Status.LastMessageImport > DateTime.MinValue ? Apps.Status.LastMessageImport.ToLocalTime().ToLocalTime().ToString("g", PageCulture) : "";
                return NonEmpty(val);
            }
        }

        protected string IndexedMessageCount
        {
            get { return NonEmpty(Apps.Status.IndexedMessageCount.ToString("n0", PageCulture)); }
        }

        protected string IndexedMessageCountPercent
        {
            get
            {
                string val = Apps.Status.IndexedMessageCountRatioTextual;
                return NonEmpty(val);
            }
        }

        protected string JournaledMessageCount
        {
            get { return NonEmpty(Apps.Status.JournaledMessageCount.ToString("n0", PageCulture)); }
        }

        protected string LastJournalImport
        {
            get
            {
                string val = Apps.Status.LastJournalMessageImport > DateTime.MinValue ? Apps.Status.LastJournalMessageImport.ToString("g", PageCulture) : "";
                return NonEmpty(val);
            }
        }

        protected string TotalAttachmentCount
        {
            get { return NonEmpty(Apps.Status.TotalAttachmentCount.ToString("n0", PageCulture)); }
        }

        protected string SingleInstanced
        {
            get { return NonEmpty(Apps.Status.SingleInstanceAttachmentCount.ToString("n0", PageCulture)); }
        }

        protected string Reduction
        {
            get
            {
                string val = Apps.Status.AttachmentDataReductionRatioTextual;
                return NonEmpty(val);
            }
        }

        protected string DataStored
        {
            get { return NonEmpty(Apps.Status.SingleInstanceAttachmentDataTextual); }
        }

        protected string ExchangeServiceStatus
        {
            get { return NonEmpty(Apps.ExhangeService.Status.ToString()); }
        }

        protected string ManagementServiceStatus
        {
            get { return NonEmpty(Apps.ManagementService.Status.ToString()); }
        }

        protected string IndexingServiceStatus
        {
            get { return NonEmpty(Apps.IndexingService.Status.ToString()); }
        }

        protected string SearchServiceStatus
        {
            get { return NonEmpty(Apps.SearchService.Status.ToString()); }
        }

        protected string DatabaseServer
        {
            get { return NonEmpty(Apps.Database.Server.ToUpper()); }
        }

        protected string DatabaseName
        {
            get { return NonEmpty(Apps.Database.Name); }
        }

        protected string DatabaseVersion
        {
            get { return NonEmpty(Apps.Database.Version); }
        }

        protected string DatabaseSize
        {
            get
            {
                // Both sizes are formatted the same way and joined as "DB=... - Log=...". The
                // joined text is never empty, so NonEmpty returns it unchanged.
                string val = Vision.Common.ToolBox.FormatSize(Apps.Database.DBSize, 2, PageCulture);
                string logVal = Vision.Common.ToolBox.FormatSize(Apps.Database.LogSize, 2, PageCulture);
                return NonEmpty(string.Format("DB={0} - Log={1}", val, logVal));
            }
        }

        protected string FullTextIndexStartInterval
        {
            get
            {
                Setup setup = new Setup(new PTConfiguration());
                // NonEmpty is not used here; the interval is always followed by " min.".
                return setup.StartInterval.ToString() + " min.";
            }
        }

        protected string FullTextIndexLastWrite
        {
            get
            {
                Setup setup = new Setup(new PTConfiguration());
                string val = Apps.Status.LastMessageIndexed > DateTime.MinValue ? Apps.Status.LastMessageIndexed.ToLocalTime().ToString("g", PageCulture) : "";
                return NonEmpty(val);
            }
        }

        protected string FulTextIndexSize
        {
            get
            {
                SearchEngine searchEngine = new SearchEngine();
                long byteReponse = searchEngine.IndexSize(new PTConfiguration());
                string val = "";
                // Zero and above are real sizes, and any negative reply is shown as "error!".
                if (byteReponse > -1)
                {
                    val = Vision.Common.ToolBox.FormatSize(byteReponse, 2, PageCulture);
                }
                else
                {
                    val = "error!";
                }
                return NonEmpty(val);
            }
        }

        protected string SeatsInUse
        {
            get
            {
                // Negative seat or mailbox counts are clamped to 0, and a trial license shows
                // "unlimited" as the total. Example: 12 managed mailboxes and 50 seats give "12 of
                // 50".
                int seats = ValvoLio.License.Client.License.NumberOfSeats;
                int managed = Apps.Status.ManagedMailBoxCount;
                if (seats < 0) seats = 0;
                if (managed < 0) managed = 0;
                string licTotal = ValvoLio.License.Client.License.IsTrial ? "unlimited" : seats.ToString();
                return string.Format("{0} of {1}", managed, licTotal);
            }
        }

        protected string ExpirationDate
        {
            get
            {
                DateTime exp = ValvoLio.License.Client.License.ExpirationDate;
                // For Enterprise (Perpetual) license we need to do this in order to return 'full text' correctly default MaxValue.toString() uses the UTC time.
                if (exp == DateTime.MaxValue) return "Enterprise unlimited";
                // Fix so the "date is missing" -en is displayed until it can be determend is the license is missing (or we timed out)
                // We also have a problem with ASP.NET timer control and the UpdatePanel the stop/disable method do not work in ready state!
                // That is why we implemented a workaround using timout ther causes us to show license data N seconds after page was loaded.
                // !MissingExpireDateTimerHasRun -- Only display the missing expire date text if server where given time to check if date is missing.
                if (!MissingExpireDateTimerHasRun && exp == new DateTime(1899, 12, 30))
                {
                    // Workaround for timer not beeing stopped by disable property of the TimerControl
                    return "N/A";
                }
                // The "D" pattern gives the long date in the page culture.
                return exp.ToString("D", PageCulture);
            }
        }

        protected string LicenseKey
        {
            get
            {
                string key = ValvoLio.License.Client.License.LicenseKey;
                return key != "" ? key : "N/A";
            }
        }

        protected string ProductType
        {
            get
            {
                string pt = ValvoLio.License.Client.License.ProductType;
                return pt != "" ? pt : "N/A";
            }
        }

        /// <summary>
        /// Binds the mailbox status list directly, but only for the master table; requests for
        /// detail tables return without a data source.
        /// </summary>
        protected void gridMsgList_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            if (e.IsFromDetailTable)
                return;
            Vision.Tiers.Presentation.Application.PTApplication app = new Vision.Tiers.Presentation.Application.PTApplication(PageCulture);
            gridMsgList.DataSource = app.MailBoxStatus;
        }

        protected void gridMailBoxes_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            if (e.IsFromDetailTable)
                return;

            // Keys become row labels and values become cells. Dictionary.Add throws on a repeated
            // key, so every label within one grid must differ.
            Dictionary<string, string> d = new Dictionary<string, string>();
            d.Add("Total", MailBoxCount);
            gridMailBoxes.DataSource = d;
        }

        protected void gridMessages_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            if (e.IsFromDetailTable)
                return;
            Dictionary<string, string> d = new Dictionary<string, string>();
            d.Add("Total", TotalMessageCount);
            d.Add("Last import", LastImport);
            d.Add("Indexed", IndexedMessageCount);
            d.Add("Indexed in percent", IndexedMessageCountPercent);
            d.Add("Journaled", JournaledMessageCount);
            d.Add("Last journal import", LastJournalImport);
            gridMessages.DataSource = d;
        }

        protected void gridAttachments_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            if (e.IsFromDetailTable)
                return;
            Dictionary<string, string> d = new Dictionary<string, string>();
            d.Add("Total", TotalAttachmentCount);
            d.Add("Single instanced", SingleInstanced);
            d.Add("Reduction", Reduction);
            d.Add("Data stored", DataStored);
            // Adds a blank row under the empty-string key; a second blank row would need a
            // different key.
            d.Add("", "");
            gridAttachments.DataSource = d;
        }

        protected void gridValvoLioServices_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            if (e.IsFromDetailTable)
                return;
            Dictionary<string, string> d = new Dictionary<string, string>();
            d.Add("Exchange Service", ExchangeServiceStatus);
            d.Add("Content Indexing Service", IndexingServiceStatus);
            d.Add("Content Search Service", SearchServiceStatus);
            d.Add("Management Service", ManagementServiceStatus);
            // This row is always blank, because the raw empty string is added without NonEmpty.
            d.Add("Project Binder Indexing Service", "");
            gridValvoLioServices.DataSource = d;
        }

        protected void gridFullTextIndex_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            if (e.IsFromDetailTable)
                return;
            Dictionary<string, string> d = new Dictionary<string, string>();
            d.Add("Index writer start interval", FullTextIndexStartInterval);
            d.Add("Last write", FullTextIndexLastWrite);
            d.Add("Size", FulTextIndexSize);
            gridFullTextIndex.DataSource = d;
        }

        protected void gridDatabase_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            if (e.IsFromDetailTable)
                return;
            Dictionary<string, string> d = new Dictionary<string, string>();
            d.Add("Server", DatabaseServer);
            d.Add("Name", DatabaseName);
            d.Add("Version", DatabaseVersion);
            d.Add("Size", DatabaseSize);
            gridDatabase.DataSource = d;
        }

        /// <summary>
        /// Called only from gridLicense_NeedDataSource. The key row's label becomes "Trial license
        /// key" or "Product license key", depending on the license.
        /// </summary>
        void LoadLicenseGridData()
        {
            Dictionary<string, string> license = new Dictionary<string, string>();
            license.Add("Licenses in use", SeatsInUse);
            license.Add("Expiration date", ExpirationDate);
            string licKeyhead = "license key";
            if (ValvoLio.License.Client.License.IsTrial)
                licKeyhead = "Trial " + licKeyhead;
            else
                licKeyhead = "Product " + licKeyhead;
            license.Add(licKeyhead, LicenseKey);
            gridLicense.DataSource = license;
        }

        void LoadProductGridData()
        {
            string licenseSpacer = "";
            // A key longer than ten characters adds a value containing a line break, so the third
            // row spans two lines.
            if (LicenseKey.Length > 10)
            {
                licenseSpacer = "&nbsp;<br/>&nbsp;";
            }
            Dictionary<string, string> product = new Dictionary<string, string>();
            product.Add("Product type", ProductType);
            // Keys of one space and two spaces both look blank but are distinct, which keeps
            // Dictionary.Add from throwing.
            product.Add(" ", "");
            product.Add("  ", licenseSpacer);
            gridProduct.DataSource = product;
        }

        /// <summary>
        /// Without at least one series nothing is bound. Example: 1000 total and 750 indexed bind
        /// [250, 750], with unindexed first; the value labels of the first series are then hidden.
        /// </summary>
        protected void FillMsgChart()
        {
            if (chartMsg.Series.Count <= 0)
                return;
            long total = Apps.Status.TotalMessageCount;
            long indexed = Apps.Status.IndexedMessageCount;
            long unindexed = total - indexed;

            List<double> result = new List<double>();

            result.Add(unindexed);
            result.Add(indexed);
            chartMsg.DataSource = result;
            chartMsg.DataBind();
            chartMsg.Series[0].Appearance.LabelAppearance.Visible = false;
        }

        /// <summary>
        /// Same pattern for attachments: 400 total and 100 single-instanced bind [300, 100].
        /// </summary>
        protected void FillAttChart()
        {
            if (chartAtt.Series.Count <= 0)
                return;
            long total = Apps.Status.TotalAttachmentCount;
            long singleinstanced = Apps.Status.SingleInstanceAttachmentCount;
            long unsingleinstanced = total - singleinstanced;

            List<double> result = new List<double>();

            result.Add(unsingleinstanced);
            result.Add(singleinstanced);
            chartAtt.DataSource = result;
            chartAtt.DataBind();
            chartAtt.Series[0].Appearance.LabelAppearance.Visible = false;
        }

        protected void gridLicense_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            // This is a bit tricky we only want to load the event from ready state version of the grids
            // Timer control event from update panel on first load.
            // The "source" parameter is not set in first load only "postEventSourceID" parameter is set.
            // "postEventSourceID" is set when the RadAjaxManager do a server call to fill the grid

            if (Request[postEventSourceID] == gridLicense.ClientID)
            {
                // Reached only when the posted source id equals the license grid's client id; on
                // any other request the grid gets no data.
                LoadLicenseGridData();
            }
        }

        protected void gridProduct_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
        {
            // This also compares against gridLicense.ClientID, so the product grid loads on the
            // same request as the license grid and not on a postback of its own.
            if (Request[postEventSourceID] == gridLicense.ClientID)
            {
                LoadProductGridData();
            }
        }
    }
}

namespace ValvoLio.WebApplication
{
    /// <summary>
    /// Common methods for all pages in this program
    /// </summary>
    class Common
    {
        /// <summary>
        /// [ThreadStatic] gives each thread its own copy. The field initializers run only for the
        /// first thread, so on other threads the counters start at 0 and LockObject at null. That
        /// is why LicenseCheck creates LockObject when it is missing.
        /// </summary>
        [ThreadStatic]
        static int CommonNackingCount = -1;
        [ThreadStatic]
        static int ItemNackingCount = -1;
        [ThreadStatic]
        static object LockObject = new object();

        /// <summary>
        /// While the client grace period has expired, the counter rises by one per call; when it
        /// reaches max, it resets to -1 and a LicenseException is thrown. The flag set when the
        /// counter hits 0 is replaced by the max comparison that follows, so only reaching max
        /// throws. Example with max 5, starting from -1: calls give 0, 1, 2, 3 and 4, and the sixth
        /// call gives 5, resets and throws; starting from 0, the fifth call throws. If the grace
        /// period has not expired, the counter returns to -1.
        /// </summary>
        private static void LicenseCheck(int max, ref int counter)
        {
            bool doLicenseRenew = false;
            #region Lock CommonNackingCount or ItemNackingCount for synchronization (Thread-safe)
            if (LockObject == null)
            { LockObject = new object(); }
            lock (LockObject)
            {
                if (ValvoLio.License.Client.License.ClientGracePeriodExpired)
                    counter = counter + 1;
                else
                    counter = -1;

                if (counter == 0)
                    doLicenseRenew = true;

                if (counter >= max)
                {
                    counter = -1;
                    doLicenseRenew = true;
                }
                else
                {
                    doLicenseRenew = false;
                }
            }
            #endregion

            if (doLicenseRenew) // That is the counter >= max
            {
                throw new LicenseException("License expired!", enValidationError.None);
            }
        }

        internal static void CommonLicenseCheck()
        {
            // The common and item checks keep separate counters, so one never advances the other.
            LicenseCheck(5, ref CommonNackingCount);
        }

        internal static void ItemLicenseCheck()
        {
            LicenseCheck(5, ref ItemNackingCount);
        }

        public Common()
        {
        }

        /// <summary>
        /// Only a WindowsPrincipal can pass. Membership in the built-in Administrators role grants
        /// access. Otherwise, each role in settings.AllowOnStatusPage, split on ";" with empty
        /// entries dropped, is tried until one matches; for example, "GroupA;;GroupB" tries GroupA
        /// and then GroupB.
        /// </summary>
        internal bool HasAdminAccess(IPrincipal p)
        {
            Settings settings = new Settings();

            if (p is WindowsPrincipal)
            {
                bool access = false;
                WindowsPrincipal wp = (WindowsPrincipal)p;
                access = wp.IsInRole(WindowsBuiltInRole.Administrator);

                if (!access && !String.IsNullOrEmpty(settings.AllowOnStatusPage))
                {
                    foreach (string role in settings.AllowOnStatusPage.Split(";".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                    {
                        access = wp.IsInRole(role);
                        if (access) break;
                    }
                }

                return access;
            }
            else
            {
                return false; // We currently only support windows NTLM and Kerberos.
            }
        }

        internal static void LogException(Exception ex)
        {
            // Logging is switched by the "Exception Log" value under HKLM Software\ValvoLio. A
            // missing key, or a value other than 1, means nothing is written, and the GetValue
            // default turns a missing value into 0.
            using (Microsoft.Win32.RegistryKey k = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\ValvoLio\\"))
            {
                if (k != null)
                {
                    int log = (int)k.GetValue("Exception Log", 0);// To insure that we do not get null-reference we use default value

                    if (log == 1)
                    {
                        // The entry starts with a line break, followed by the message and then the
                        // stack trace.
                        string message = String.Format("\r\n{0}\r\n{1}", ex.Message, ex.StackTrace);
                        System.Diagnostics.EventLog.WriteEntry("ValvoLio Web Application", message, System.Diagnostics.EventLogEntryType.Error);
                    }
                }
            }
        }
    }
}
