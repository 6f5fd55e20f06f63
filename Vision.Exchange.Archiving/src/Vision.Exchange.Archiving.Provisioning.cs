/*
 * Builds messaging profiles, either in memory or directly under the current user's registry hive.
 * SAProfile collects a fixed set of tagged values into one ProfileSection, then hands it to the
 * base class with Add and then Apply. UserProfile walks an embedded XML template once per instance
 * and writes each key straight into a registry subkey named after the profile and section. Some
 * template values are replaced by values derived from the server and user DNs, and others are
 * written as given, either as text or, with a "hex:" prefix, as bytes. All instances read one
 * shared template, so construction locks on it.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Xml;
using Microsoft.Win32;
using Vision.Common;
using Vision.Common.Enums;

namespace Vision.Exchange.Archiving
{
    /// <summary>
    /// Groups tagged values under one section GUID; the Hashtable rejects a duplicate or null tag
    /// with an exception from Add.
    /// </summary>
    public class ProfileSection
    {
        private Hashtable _Values = new Hashtable();
        private Guid _ID = Guid.Empty;

        /// <summary>
        /// Returns the live table, so callers can still change the section's contents after
        /// construction.
        /// </summary>
        public Hashtable Values { get { return _Values; } }
        public Guid ID {get{return _ID;}}

        public ProfileSection(Guid id)
        {
            _ID = id;
        }

        public void Add(PropTag tag, object val)
        {
            _Values.Add(tag, val);
        }
    }

    public class SAProfile : Profile
    {
        /// <summary>
        /// The base name carries a fresh GUID, so two profiles built for the same server never
        /// share it.
        /// </summary>
        public SAProfile(string serverDN) : base("ESM_SA_" + Guid.NewGuid().ToString())
        {
            string saDN=string.Format("{0}/cn=Microsoft System Attendant", serverDN);

            ProfileSection section = new ProfileSection(new Guid("c8b0db13-05aa-1a10-9bb0-00aa002fc45a"));

            section.Add(PropTag.SAUSER, saDN);
            section.Add(PropTag.SA_SERVERNAME, ServerNameFromDN(serverDN));
            section.Add(PropTag.SA_SERVERDN, serverDN); 
            // BitConverter uses the machine's byte order, so on a little-endian host 1 becomes
            // {1,0,0,0}.
            section.Add(PropTag.SAVERSION, BitConverter.GetBytes(1281));
            section.Add(PropTag.SA_FLAGS, BitConverter.GetBytes(1)); 
            section.Add(PropTag.SA_MDB_COUNT, BitConverter.GetBytes(1)); 
            section.Add(PropTag.SA_GAL_COUNT, BitConverter.GetBytes(1));
            section.Add(PropTag.SA_VERSION, new byte[] { 0, 15, 66, 64 });
            section.Add(PropTag.SA_OOF_STATE, true);

            // The section must be added before Apply runs, or Apply would run without it.
            Add(section);
            Apply();
        }
    }

    public class UserProfile : Profile
    {
        const string Profiles = @"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles\";

        /// <summary>
        /// Loaded once per process by the static constructor and shared by every instance.
        /// </summary>
        static XmlDocument BasicProfile;
        private object LockCheck;

        private string _UserDN;
        private string _ServerDN;

        static UserProfile()
        {
            BasicProfile = new XmlDocument();
            // With no resolver, loading never fetches external entities or DTDs referenced by the
            // template.
            BasicProfile.XmlResolver = null;

            // A missing resource yields null here, so setting Position throws and the type fails
            // to initialize.
            Stream fileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Vision.Exchange.Archiving.BasicProfile.xml");

            fileStream.Position = 0;

            BasicProfile.Load(fileStream);
        }

        /// <summary>
        /// Writes a new profile of the user's mailbox on the server from the template.
        /// </summary>
        public UserProfile(string serverDN, string userDN) : base("ESM_USER_" + Guid.NewGuid().ToString())
        {
            _ServerDN = serverDN;
            _UserDN = userDN;

            // Serializes reads of the shared XmlDocument when several profiles are built at once.
            lock (BasicProfile)
            {
                foreach (XmlNode section in BasicProfile.SelectNodes("/profile/section"))
                {
                    ProcessSection(section);
                }
            }
        }

        private void ProcessSection(XmlNode section)
        {
            // Sections without a name attribute are skipped, because the name becomes the registry
            // subkey.
            if (section.Attributes.GetNamedItem("name") != null)
            {
                XmlNodeList keys = section.SelectNodes("key");

                foreach (XmlNode key in keys)
                {
                    ProcessKey(section.Attributes.GetNamedItem("name").Value, key);
                }
            }
        }

        private void ProcessKey(string section, XmlNode key)
        {
            // A key is read only when it has exactly one attribute: its name is the tag and its
            // value is the template data.
            if (key.Attributes.Count == 1)
            {
                string name = key.Attributes[0].Name;
                string val = key.Attributes[0].Value;

                switch (name)
                {
                    // These four tags are left out of the written profile entirely.
                    case "p00036600":
                    case "p101e6613":
                    case "p01026611":
                    case "p010267f0":
                        break;
                    // This is the only key written as a byte[] value; the other cases pass
                    // strings.
                    case "p01020fff":
                        WriteValue(name, CreateMailboxStoreEntryID(_ServerDN, _UserDN, 13), section);
                        break;
                    case "p001e6750":
                        WriteValue(name, Name, section);
                        break;
                    case "p001e6607":
                        WriteValue(name, _UserDN, section);
                        break;
                    case "p001e6608":
                        WriteValue(name, ServerNameFromDN(_ServerDN), section);
                        break;
                    case "p001e6603":
                        WriteValue(name, _UserDN, section);
                        break;
                    case "p001e3001":
                        WriteValue(name, "Private Folders", section);
                        break;
                    case "p001e6602":
                        WriteValue(name, ServerNameFromDN(_ServerDN), section);
                        break;
                    case "p001e6612":
                        WriteValue(name, _ServerDN, section);
                        break;
                    case "p001e660c":
                        WriteValue(name, ServerNameFromDN(_ServerDN), section);
                        break;
                    case "p001e6614":
                        WriteValue(name, _ServerDN, section);
                        break;
                    case "p001e660b":
                        WriteValue(name, _UserDN, section);
                        break;
                    // Template values pass through unchanged, and any "hex:" prefix is handled in
                    // WriteValue.
                    default:
                        WriteValue(name, val, section);
                        break;
                }
            }

        }

        private void WriteValue(string tagName, byte[] val, string section)
        {
            using (RegistryKey key = Registry.CurrentUser)
            {
                // CreateSubKey opens the key if it exists, so repeated writes add values under the
                // same profile key.
                using (RegistryKey profiles = key.CreateSubKey(Profiles + @"\" + Name))
                {
                    using (RegistryKey sec = profiles.CreateSubKey(section))
                    {
                        // TrimStart removes every leading 'p', so "p001e6750" is stored as value
                        // name "001e6750".
                        tagName = tagName.TrimStart("p".ToCharArray());

                        sec.SetValue(tagName, val);
                    }
                }
                key.Close();
            }
        }

        private void WriteValue(string tagName, string val, string section)
        {
            using (RegistryKey key = Registry.CurrentUser)
            {
                using (RegistryKey profiles = key.CreateSubKey(Profiles + @"\" + Name))
                {
                    using (RegistryKey sec = profiles.CreateSubKey(section))
                    {
                        tagName =  tagName.TrimStart("p".ToCharArray());

                        // Text values are stored as strings, while "hex:" values are turned into
                        // bytes.
                        if (!val.StartsWith("hex:"))
                        {
                            sec.SetValue(tagName, val);
                        }
                        else
                        {
                            val = val.Substring("hex:".Length);
                            StringReader reader = new StringReader(val);
                            val = "";

                            // Peek returns -1 at the end of input, which ends the loop; each line
                            // is trimmed before the lines are joined.
                            while (reader.Peek() > 0)
                            {
                                val += reader.ReadLine().Trim();
                            }

                            // For example, "hex:01,02,\n  03" becomes "01,02,03" and then "010203"
                            // before the conversion to bytes.
                            byte[] convertedVal = ToolBox.ByteArrayFromByteString(val.Replace(",", ""));

                            sec.SetValue(tagName, convertedVal);
                        }
                    }
                }
                key.Close();
            }
        }

        /// <summary>
        /// Builds the tag number from a key name by swapping its two four-digit halves, and gives 0
        /// when the key can't be parsed.
        /// </summary>
        internal PropTag TagFromKey(string key)
        {
            PropTag rtnVal = (PropTag)0;

            key = key.TrimStart("p".ToCharArray());

            // A key shorter than four digits, or with non-hex text, throws, and the catch leaves
            // the result at 0.
            try
            {
                // For "p001e6750", exch is "001e" and mapi is "6750", so the tag becomes
                // 0x6750001E.
                string exch = key.Substring(0, 4);
                string mapi = key.Substring(4);

                uint fullConv = Convert.ToUInt32("0x" + mapi + exch, 16);
                rtnVal = (PropTag)fullConv;
            }
            catch { }

            return rtnVal;
        }
    }
}
