/*
 * Abstract base for MAPI-backed stores, sharing PTStore's session and row construction.
 */
using System.Data;
using System.Xml.Serialization;

using Vision.Common.Exceptions;
using Vision.Common.Storage;
using Vision.Content.Indexing;
using Vision.Text;
using Vision.Tiers.Business;
using Vision.Tiers.Presentation.Logins;
using Vision.Tiers.Presentation.Messages;


namespace Vision.Tiers.Presentation.Stores
{
    /// <summary>
    /// Registers PTExchangeStore with XmlSerializer, so an instance typed as this base can be
    /// serialized as its concrete subtype.
    /// </summary>
    [XmlInclude(typeof(PTExchangeStore))]
    public abstract class PTMAPIStore : PTStore 
    {
        #region | Constructors |
        public PTMAPIStore()
        {
        }

        protected internal PTMAPIStore(PTSession login, DataRow row) : base(login, row) 
        {
        }
        #endregion
    }
}
