/*
 * Answers prerequisite questions by reading the local machine registry through three static
 * properties, each opening a key whose path StringDecoder decodes from Base64 on every call.
 * MAPIInstalled reads a flag value, OutlookInstalled only tests that its key exists, and
 * OutlookVersion maps a value read from its key to a Version. Each getter opens and disposes its
 * own key, so no state is shared and the properties can be read in any order.
 */
using System;
using Microsoft.Win32;

namespace ValvoLio.Export.PST.MAPI
{
    /// <summary>
    /// MAPI Check to confirm if end user have all the prerequisites needed to run the Export PST Tool
    /// </summary>
    public class MAPICheck
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MAPICheck()
        {
        }

        /// <summary>
        /// Check if MAPI is installed
        /// </summary>
        public static bool MAPIInstalled
        {
            get
            {
                // Check if MAPI exists
                using (RegistryKey key = 
                    Registry.LocalMachine.OpenSubKey(StringDecoder.FromBase64("UwBPAEYAVABXAEEAUgBFAFwATQBpAGMAcgBvAHMAbwBmAHQAXABXAGkAbgBkAG8AdwBzACAATQBlAHMAcwBhAGcAaQBuAGcAIABTAHUAYgBzAHkAcwB0AGUAbQA=")))
                {
                    // A missing key reads as not installed instead of throwing.
                    if (key != null)
                    {
                        // The value defaults to 0 when absent, so only a stored value that
                        // converts to 1 returns true.
                        return (Convert.ToInt32(key.GetValue(StringDecoder.FromBase64("TQBBAFAASQBYAA=="), 0)) == 1);
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Check if Outlook is installed
        /// </summary>
        public static bool OutlookInstalled
        {
            get
            {
                // Check if Outlook is installed
                using (RegistryKey key =
                    Registry.LocalMachine.OpenSubKey(StringDecoder.FromBase64("UwBmAHQAdwBhAHIAZQBcAE0AaQBjAHIAbwBzAG8AZgB0AFwAVwBpAG4AZABvAHcAcwBcAEMAdQByAHIAZQBuAHQAVgBlAHIAcwBpAG8AbgBcAEEAcABwACAAUABhAHQAaABzAFwATwB1AHQAbABvAG8AawAuAGUAeABlAA==")))
                {
                    // No value under the key is read; its presence alone decides the result.
                    return (key == null ? false : true);
                }
            }
        }

        /// <summary>
        /// Get the Outlook Version
        /// </summary>
        public static Version OutlookVersion
        {
            get
            {
                // The parameterless Version is 0.0, which is returned when the key is missing or
                // the value matches no case below.
                Version outlookVersion = new Version();

                using (RegistryKey key =
                    Registry.LocalMachine.OpenSubKey(StringDecoder.FromBase64("UwBmAHQAdwBhAHIAZQBcAE0AaQBjAHIAbwBzAG8AZgB0AFwAVwBpAG4AZABvAHcAcwBcAEMAdQByAHIAZQBuAHQAVgBlAHMAcwBpAG8AbgBcAEEAcABwACAAUABhAHQAaABzAFwATwB1AHQAbABvAG8AawAuAGUAeABlAA==")))
                {
                    if (key != null)
                    {
                        // Get the Outlook Executable
                        string outlookFile = key.GetValue(StringDecoder.FromBase64("UABhAHQAaAA="), "").ToString().ToLower();

                        // Matching is exact, so any other text, including surrounding whitespace,
                        // leaves the default 0.0 version.
                        switch (outlookFile)
                        {
                            case "15":
                                // Each case builds its version by appending ".0" to a decoded
                                // major number.
                                outlookVersion = new Version(StringDecoder.FromBase64("OQA=") + ".0");
                                break;
                            case "14":
                                outlookVersion = new Version(StringDecoder.FromBase64("MQAwAA==") + ".0");
                                break;
                            case "12":
                                outlookVersion = new Version(StringDecoder.FromBase64("MQAxAA==") + ".0");
                                break;
                            case "":
                                outlookVersion = new Version(StringDecoder.FromBase64("MQAyAA==") + ".0");
                                break;

                        }
                    }
                }

                return outlookVersion;
            }
        }
    }
}
