using System;
using System.Windows.Forms;

namespace ValvoLio.OL.Addin
{
    /// <summary>
    /// Outlook's window as the owner of the add-in's windows. A window of this process is taken as
    /// it is; another one is clued to through its handle. No window is clued to a zero handle.
    /// </summary>
    class ForegroundWindow : NativeWindow, IDisposable
    {
        private IWin32Window _CluedWindow = null;

        internal ForegroundWindow(IntPtr handle)
        {
            _CluedWindow = Control.FromHandle(handle);
            if (_CluedWindow == null && handle != IntPtr.Zero)
            {
                AssignHandle(handle);
                _CluedWindow = this;
            }
        }

        internal IWin32Window CluedWindow
        {
            get { return _CluedWindow; }
        }

        public void Dispose()
        {
            if (_CluedWindow == this)
                ReleaseHandle();
            _CluedWindow = null;
        }
    }
}
