/*
 * Implements IConfiguration by forwarding every member to one BTConfiguration created along with
 * the wrapper. The constructor is internal, so instances can only be created from inside this
 * assembly.
 */
namespace Vision.Configuration
{
    /// <summary>
    /// Wrapper for the BTConfig object
    /// </summary>
    public class ConfigWrap : Vision.Common.IConfiguration
    {
        /// <summary>
        /// Built when the wrapper is constructed and kept for its lifetime; every getter and setter
        /// below goes through this same instance.
        /// </summary>
        private Vision.Tiers.Business.BTConfiguration _Config = new Vision.Tiers.Business.BTConfiguration(true);

        internal ConfigWrap()
        {
        }

        #region IConfiguration Members

        public string AttachmentDataLocation
        {
            get
            {
                return _Config.AttachmentDataLocation;
            }
        }

        public string IndexDataLocation
        {
            get
            {
                return _Config.IndexDataLocation;
            }
        }

        public string[] GetTagValues(Vision.Common.Storage.ConfigurationTags tag)
        {
            return _Config.GetTagValues(tag);
        }

        /// <summary>
        /// Every tag is read through BTConfiguration except MailBoxSizeQuotaGlobal, which always
        /// answers "0" without consulting stored configuration, so a value written for that tag
        /// with SetTagValue is not read back here.
        /// </summary>
        public string GetTagValue(Vision.Common.Storage.ConfigurationTags tag)
        {
            string tempResult = "";

            switch (tag)
            {
                //Fake out wizard global Quota
                case Vision.Common.Storage.ConfigurationTags.MailBoxSizeQuotaGlobal :
                    tempResult = "0";
                    break;
                default:
                     tempResult = _Config.GetTagValue(tag);
                     break;
            }
            return tempResult;
        }

        /// <summary>
        /// The three SetTagValue overloads pass the value through unchanged, and the matching
        /// BTConfiguration overload is picked by the value's type.
        /// </summary>
        public void SetTagValue(Vision.Common.Storage.ConfigurationTags tag, System.DateTime val)
        {
            _Config.SetTagValue(tag, val);
        }

        public void SetTagValue(Vision.Common.Storage.ConfigurationTags tag, string val)
        {
            _Config.SetTagValue(tag, val);
        }

        public void SetTagValue(Vision.Common.Storage.ConfigurationTags tag, string[] val)
        {
            _Config.SetTagValue(tag, val);
        }

        #endregion
    }

}
