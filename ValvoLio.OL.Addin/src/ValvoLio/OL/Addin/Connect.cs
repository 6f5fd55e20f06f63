using System;
using Vision.MAPI.Wrap.Common;

namespace ValvoLio.OL.Addin
{
    /// <summary>
    /// The add-in as Outlook loads it: an Exchange client extension, which Outlook installs in each
    /// of its contexts with a callback to that context. In an explorer it puts up the add-in's
    /// toolbar, which carries the add-in's name.
    /// </summary>
    public class Connect : IDisposable
    {
        public const string SharedAddinName = "ValvoLio";

        private const uint EECONTEXT_VIEWER = 0x00000001;
        private const int S_OK = 0;
        private const int S_FALSE = 1;

        private OutlookExtCallback _CallBack = null;
        private ExplorerExchExtObject _Explorer = null;

        /// <summary>
        /// S_FALSE tells Outlook that the extension has nothing to do in the context, so it is not
        /// kept there. An explorer gets its toolbar on the first install only.
        /// </summary>
        public int Install(IIExchExtCallback callback, uint context, uint flags)
        {
            if (context != EECONTEXT_VIEWER)
                return S_FALSE;

            if (_Explorer == null)
            {
                _CallBack = new OutlookExtCallback(callback);
                _Explorer = new ExplorerExchExtObject(_CallBack.Explorer, _CallBack);
            }
            return S_OK;
        }

        /// <summary>
        /// Outlook releases the extension when its context closes.
        /// </summary>
        public void Dispose()
        {
            if (_Explorer != null)
            {
                _Explorer.Dispose();
                _Explorer = null;
            }
            if (_CallBack != null)
            {
                _CallBack.Dispose();
                _CallBack = null;
            }
        }
    }
}
