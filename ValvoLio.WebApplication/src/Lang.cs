using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Xml;
using System.Threading;
using System.Globalization;
using Telerik.Web.UI;

namespace ValvoLio.WebApplication
{
    /// <summary>
    /// Summary description for Lang
    /// </summary>
    public class Lang
    {
        /// <summary>
        /// Name of the language cookie
        /// </summary>
        private const string ValvoLioLanguageCookie = "ValvoLio.Language";
        /// <summary>
        /// Name of the Session var that is holding the selected language.
        /// </summary>
        private const string SelectedLanguage = "SelectedLanguage";
        /// <summary>
        /// The XML Document held in memory
        /// </summary>
        private XmlDocument _xml;
        /// <summary>
        /// a var that holds the currently loaded page
        /// </summary>
        private Page _Page;
        /// <summary>
        /// This is the prefix of the current page ie.; [Itemlist]
        /// </summary>
        private string _PagePrefix = "";
        /// <summary>
        /// the default language
        /// </summary>
        private string _DefaultLanguage = "en-US"; // default language
        /// <summary>
        /// The class constructor
        /// </summary>
        /// <param name="page">The current page</param>
        public Lang(Page page)
        {
            // The page supplies the Session, Request, Response and MapPath used by every other
            // member.
            _Page = page;
        }

        /// <summary>
        /// Return the selected language from the session
        /// </summary>
        public string GetSelectedLanguage()
        {
			// An empty string in the session counts as unset and yields the default language.
			if (_Page.Session[SelectedLanguage] != null && _Page.Session[SelectedLanguage].ToString() != "")
			    return _Page.Session[SelectedLanguage].ToString();
			else
                return _DefaultLanguage;
        }

        /// <summary>
        /// Set the users specified language based on the status of the language file.
        /// </summary>
        /// <param name="lang">Which language to set</param>
        public Boolean SetLanguage(string lang)
        {
            bool Success = false;

            // Stored first so GetSelectedLanguage sees the requested value when building the
            // culture.
            _Page.Session[SelectedLanguage] = lang;

            // An unknown culture name throws here; ResolveLanguage relies on its try blocks to
            // skip such values.
            CultureInfo cultureInfo = new CultureInfo(GetSelectedLanguage());

            // A neutral culture such as "nl" becomes a specific one such as "nl-NL", which is the
            // form the language file names use.
            if (cultureInfo.IsNeutralCulture)
            {
                // let's make this a specific one akin to nl-NL
                cultureInfo = CultureInfo.CreateSpecificCulture(cultureInfo.Name);
            }
            // The session keeps the normalized name, so the file looked up next is lang.nl-NL.xml
            // rather than lang.nl.xml.
            _Page.Session[SelectedLanguage] = cultureInfo.Name;

            // validate if language file exists.
            string FilePath = BuildLangFilePath(GetSelectedLanguage());
            // Without a file the session falls back to the default, but the thread culture below
            // is still the requested one and false is returned.
            if (!File.Exists(FilePath))
            {
                // if it doesn't, then just use the default
                _Page.Session[SelectedLanguage] = _DefaultLanguage;

                // needs to be recalculated
                FilePath = BuildLangFilePath(GetSelectedLanguage()); ;
            }
            else
            {
                // write a cookie saying that this is the new language
                // that way we don't have to redetect the language on every visit
                HttpCookie MyCookie = new HttpCookie(ValvoLioLanguageCookie);
                MyCookie.Value = GetSelectedLanguage();
                // The cookie lets later visits skip browser detection for a year.
                MyCookie.Expires = DateTime.Now.AddYears(1);
                _Page.Response.Cookies.Add(MyCookie);
                Success = true;
            }
            // while debugging culture settings change way too much
            Thread.CurrentThread.CurrentUICulture=(cultureInfo);
            // Both cultures are set so formatting of dates and numbers matches the UI language.
            Thread.CurrentThread.CurrentCulture=(cultureInfo);

            return Success;
        }

        /// <summary>
        /// Verify if a language exists for the users chosen language or that of the browsers preferences
        /// It will set the language for the application.
        /// </summary>
        private void ResolveLanguage()
        {
            // Tries cookie, then browser languages, then the thread culture, then the default,
            // stopping at the first language whose file exists.
            bool Success = false;

            // determining the appropriate language

            #region Determine by Cookie
            try
            {
                // Checking for a cookie
                string lang = _Page.Request.Cookies[ValvoLioLanguageCookie].Value;
                // Getting the preferred language
                Success = SetLanguage(lang);
            }
            catch { }                       // Cookie is not there  Bad Browser!!
            #endregion

            #region Determine By Browser
            if (!Success)
            {
                try
                {
                    // UserLanguages is null when the browser sends no languages; the foreach then
                    // throws and the catch moves on to the next source.
                    foreach (string lang in _Page.Request.UserLanguages)
                    {
                        // Getting the preferred language
                        Success = SetLanguage(lang.Split(';')[0].Trim());

                        // if it is valid we will continue using it.
                        if (Success)
                        {
                            break;
                        }
                    }
                }
                catch
                {
                    // A browser that doesn't set any languages.  VERY BAD BROWSER!!
                }
            }
            #endregion

            #region Determine by application culture
            if (!Success)
            {
                // No browser language information available.
                // Using the language assigned to current thread.
                try
                {
                    // Can still yield a culture without a file, in which case SetLanguage returns
                    // false.
                    string lang = Thread.CurrentThread.CurrentCulture.Name;
                    Success = SetLanguage(lang);
                }
                catch
                { }             // current thread is on a bad culture.  BAD BAD EVIL THREAD!!
            }
            #endregion

            #region Determine By Default
            if (!Success)
            {
                // Last resort. using the default language, above validation is absolute
                _Page.Session[SelectedLanguage] = _DefaultLanguage;
                // The default is set regardless of whether its file exists; LocalizePage then
                // localizes nothing if it is missing.
                SetLanguage(GetSelectedLanguage());
            }
            #endregion

        }

        /// <summary>
        /// Localize All the elements on the page.  Highly recursive.
        /// </summary>
        public void LocalizePage()
        {
            #region Pre-Requisites
            // Resolves only when the current session language has no file, so a valid earlier
            // choice is kept.
            if (!LangFileExist)
                ResolveLanguage();
            #endregion

            if (LangFileExist)
            {
                // get the file path of the current language file.
                string FilePath = BuildLangFilePath(GetSelectedLanguage());

                _xml = new XmlDocument();   // load a new xml document.
                
                // resolve the page identifier
                _PagePrefix = this._Page.ToString().Substring(4);
                _xml.Load(FilePath);
                // Walks the whole control tree; child controls of every handled control are
                // visited too.
                LocalizePageRecursively(_Page.Controls);
            }
        }
        /// <summary>
        /// Most of the work gets done here.  He loops through all the controls on the page, and assigns labels based
        /// by ID.
        /// </summary>
        /// <param name="controls">A Controls collections of several controls</param>
        private void LocalizePageRecursively(ControlCollection controls)
        {
            foreach (Control cntrl in controls)
            {
                // Each control's text is looked up by its ID; missing entries show as "[ID]" so
                // gaps stay visible on the page.
                if (cntrl is Label)
                    ((System.Web.UI.WebControls.Label)cntrl).Text = GetLangString(((System.Web.UI.WebControls.Label)cntrl).ID);
                else if (cntrl is Button)
                    ((System.Web.UI.WebControls.Button)cntrl).Text = GetLangString(((System.Web.UI.WebControls.Button)cntrl).ID);
                else if (cntrl is HtmlInputReset)
                    ((System.Web.UI.HtmlControls.HtmlInputReset)cntrl).Value = GetLangString(((System.Web.UI.HtmlControls.HtmlInputReset)cntrl).ID);
                else if (cntrl is CheckBox)
                    ((System.Web.UI.WebControls.CheckBox)cntrl).Text = GetLangString(((System.Web.UI.WebControls.CheckBox)cntrl).ID);
                // handle a combobox.  The items are rebuilt from the language file
                // as long as consecutive item entries are found.
                else if (cntrl is RadComboBox)
                {
                    RadComboBox cb = (RadComboBox)cntrl;

                    string itemId = "";
                    int ItemIndex = 0;
                    // Reads entries ID.Item0, ID.Item1, ... until the first gap, so the numbering
                    // in the file must be contiguous from 0.
                    while (itemId != null)
                    {
                        itemId = cb.ID + ".Item" + ItemIndex.ToString();
                        // now check if the language file contains such a string
                        if (LangStringExists(itemId))
                        {
                            // clear all the items for the first Item found so that we have a blank slate to work with.
                            if (ItemIndex == 0)
                                cb.Items.Clear();

                            cb.Items.Add(new RadComboBoxItem(GetLangString(itemId)));
                        }
                        else
                            // we are done we found because a string is not found
                            // resulting from a supposed completion of the language file
                            itemId = null;
                        ItemIndex++;
                    }
                }

                // special treatment for radGrids
                else if (cntrl is RadGrid)
                {
                    RadGrid grid = (RadGrid)cntrl;

                    // set the headers for all columns
                    foreach (GridColumn gc in grid.Columns)
                    {
                        // Column headers use the key "gridID.UniqueName", for example
                        // "grdResults.Subject".
                        string tid = grid.ID + "." + gc.UniqueName;
                        gc.HeaderText = GetLangString(tid);
                    }
                    // set "no records" text
                    grid.MasterTableView.NoMasterRecordsText = GetLangString(grid.ID + ".NoMasterRecordsText");

                    // set pager text
                    grid.PagerStyle.PagerTextFormat = GetLangString(grid.ID + ".PagerTextFormat");

                }
                else if (cntrl is RadTabStrip)
                {
                    RadTabStrip tabs = (RadTabStrip)cntrl;

                    // set the headers for all tabs
                    for (int itab = 0; itab < tabs.Tabs.Count; ++itab)
                    {
                        // Tabs are keyed by position, so reordering tabs in markup requires
                        // renumbering the file entries.
                        string tid = tabs.ID + ".Tab" + itab.ToString();
                        tabs.Tabs[itab].Text = GetLangString(tid);
                    }

                }
                LocalizePageRecursively(cntrl.Controls);
            }
        }
        /// <summary>
        /// Buids a path to the language file specified
        /// </summary>
        private string BuildLangFilePath(string language)
        {
            // Example: for "de-DE" this gives "<app root>/AppData/lang.de-DE.xml".
            return String.Format(_Page.MapPath("~") + "/AppData/lang.{0}.xml", language);
        }

        /// <summary>
        /// Return a language string from the language file.
        /// </summary>
        /// <param name="name">the entry element from the xml</param>
        private string GetLangString(string name)
        {
            // The entry name is "prefix.name"; a quote in either part would break the XPath
            // expression.
            string strPath = String.Format("/lang/entry[@name='{0}.{1}']", _PagePrefix, name);
            XmlNode xmlNode = _xml.SelectSingleNode(strPath);
            // A bracketed key is returned instead of null so missing translations never throw.
            if (xmlNode == null)
                return "[" + name + "]";

            return xmlNode.InnerText;
        }//end GetLangString
        /// <summary>
        /// Returns True if a language is found for a string node
        /// Used to find out how many combobox items the language file holds.
        /// </summary>
        private bool LangStringExists(string name)
        {
            string strPath = String.Format("/lang/entry[@name='{0}.{1}']", _PagePrefix, name);
            XmlNode xmlNode = _xml.SelectSingleNode(strPath);
            if (xmlNode == null)
                return false;

            return true;
        }
        /// <summary>
        /// A validation methodology that is used in the resolution of a language
        /// It checks if a language file exists.
        /// </summary>
        private Boolean LangFileExist
        {
            get
            {
                string strPath = BuildLangFilePath(GetSelectedLanguage());
                // Checked on disk on every access; nothing is cached.
                return (File.Exists(strPath));
            }

        }
    }
}
