using System;
using System.Collections.Generic;
using System.Reflection;
using Vision.Tiers.Data;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace Vision.Tiers.Business.Localization
{
    public class Localized
    {
        /// <summary>
        /// IDs for all the different strings we need to diplay to the user, all of their
        /// definitions may be found in the XML resource file (Vision.Localization.xml)
        /// </summary>
        public enum TextString
        {
            CommonLabelTo = 0x0101,
            CommonLabelFrom = 0x0102,
            CommonLabelSent = 0x0103,
            CommonLabelSubject = 0x0104,
            CommonLabelCancel = 0x0105,
            CommonLabelOK = 0x0106,
            CommonLabelRows = 0x0107,
            RevisionSessionStart = 0x0000,
            RevisionSessionStop = 0x0001,
            RevisionItemDeleteApproval = 0x0002,
            RevisionItemDeleteRejection = 0x0003,
            RevisionStoreDeleteApproval = 0x0004,
            RevisionStoreDeleteRejection = 0x0005,
            RevisionItemDeleteRequest = 0x0006,
            RevisionStoreDeleteRequest = 0x0007,
            RevisionUnknownRequest = 0x0008,
            RevisionRequestedBy = 0x0009,
            RevisionUnknownStore = 0x0010,
            RevisionUnknown = 0x0011,
            RevisionRequestedReason = 0x0012,
            RevisionRequestCommitReason = 0x0013,
            RevisionRequestRejectionReason = 0x0014,
            RevisionRequestAcceptanceReason = 0x0015,
            RevisionPleaseLogin = 0x0016,
            RevisionCreatedDocumentClearanceType = 0x0017,
            RevisionModifiedDocumentClearanceType = 0x0018,
            RevisionGrantedClearance = 0x0019,
            RevisionRemovedClearance = 0x0020,
            RevisionPerformedDiscoventType = 0x0021,
            RevisionPerformedSearchType = 0x0022,
            Reason = 0x0023,
            Results = 0x0024,
            LOG_Store = 0x0025,
            LOG_Message = 0x0026,
            LOG_MainLogin = 0x0027
        }
        /// <summary>
        /// The LCID currently being used for looking up localized strings
        /// </summary>
        private static Int32 _Language = 1033;
        
        /// <summary>
        /// Strings are kept in memory in a dictionary for speed
        /// </summary>
        private static Dictionary<TextString, String> TextList = new Dictionary<TextString, string>();
        
        /// <summary>
        /// Loads in text resource from embedded XML file
        /// </summary>
        static Localized()
        {
            Load();
        }
        /// <summary>
        /// Retrieves and sets the language to use when returning localized strings
        /// </summary>
        public static Int32 Language
        {
            get { return _Language; }
            set
            {
                _Language = value;
                Load();
            }
        }
        
        /// <summary>
        /// Loads in localized strings from the XML document
        /// </summary>
        private static void Load()
        {
            Int32 lcid = Language;

            Stream xmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(Localized), "Vision.Localization.xml");

            xmlStream.Position = 0;
            

            XmlDocument doc = new XmlDocument();
            doc.Load(xmlStream);
            LoadList(doc, lcid);
        }
        /// <summary>
        /// Loads in the localized strings from the XML document into memory
        /// </summary>
        /// <param name="doc">The XML Document with the resources</param>
        /// <param name="lcid">The LCID we want to use for localization</param>
        private static void LoadList(XmlDocument doc, Int32 lcid)
        {
            TextList.Clear();
            /// For each <item> node under the <items> tag
            foreach (XmlNode node in doc.SelectNodes("//items/item"))
            {
                /// Attempt to convert the name of the item into the localize string type enum
                /// Any error this should result in the item being skipped
                try
                {
                    String tsName = node.Attributes.GetNamedItem("name").InnerText;
                    TextString ts = (TextString)Convert.ToInt32(tsName, 16);

                    /// Locate the correct <text lcid=XXX> value based on the localization LCID requested
                    String query = String.Format("template/text[@lcid={0}]", lcid);
                    XmlNode textNode = node.SelectSingleNode(query);

                    /// Store the localized text
                    TextList[ts] = textNode.Attributes.GetNamedItem("value").Value;
                }
                catch { }
            }
        }
        /// <summary>
        /// Looks up localized text, or returns default value if no text was found
        /// </summary>
        /// <param name="ts">The resource we are looking for</param>
        /// <param name="defaultVal">The value to return if we dont get a value back</param>
        /// <returns>Localized Text</returns>
        public static String GetText(TextString ts, String defaultVal)
        {
            if (!TextList.ContainsKey(ts))
                return defaultVal;

            return TextList[ts];
        }
        /// <summary>
        /// Looks up localized text
        /// </summary>
        /// <param name="ts">The resource we are looking for</param>
        /// <returns>Localized Text</returns>
        public static String GetText(TextString ts)
        {
            return GetText(ts, "");
        }
    }
}
