using System;
using System.Diagnostics;

namespace ValvoLio.Management
{
    /// <summary>
    /// The setup of the product on a machine.
    /// </summary>
    public static partial class Configuration
    {
        public static readonly Guid IID_ValvoLio = Vision.Common.IID.Identifiers.IID_ValvoLio;

        /// <summary>
        /// Reports the progress of the setup.
        /// </summary>
        internal static void NotifyCallBackObject(string text)
        {
            Trace.WriteLine(text);
        }
    }

    /// <summary>
    /// Configuration values written into the archive database.
    /// </summary>
    public static class ConfigurationValues
    {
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
