using System;
using Vision.Common.Data;
using Vision.Common.Storage;
using ValvoLio.OL.Addin.Data;
using ValvoLio.OL.Addin.WebService.Archive;

namespace ValvoLio.OL.Addin.Net
{
    /// <summary>
    /// The web service at the address of the settings, called as the signed-in user; one session
    /// of the service is kept over its calls, as the opened streams live in it.
    /// </summary>
    public class WebService : Service, IWebService
    {
        public WebService()
            : this(Setup.WebServiceUrl)
        {
        }

        /// <summary>
        /// The setting is read before the proxy is made (see Setup).
        /// </summary>
        private WebService(string url)
        {
            if (url != null)
                this.Url = url;
            this.UseDefaultCredentials = true;
            this.CookieContainer = new System.Net.CookieContainer();
        }

        public MessageDataSet OpenMessageDataSet(long messageID, Guid storeKey)
        {
            MessageDataSet message = new MessageDataSet();
            using (System.IO.Stream data = DataPages.Open(OpenMessageIData(messageID, storeKey)))
                message.ReadXml(data);
            return message;
        }

        public IDataPage OpenMessageIData(long messageID, Guid storeKey)
        {
            MessageToken token = new MessageToken();
            token.MessageID = messageID;
            token.StoreKey = storeKey;
            return OpenMessage(token);
        }
    }
}
