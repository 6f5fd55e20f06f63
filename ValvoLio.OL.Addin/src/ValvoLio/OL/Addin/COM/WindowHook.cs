using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ValvoLio.OL.Addin.COM
{
    /// <summary>
    /// The following class is a "hook" to add window events from COM/COM+. Specifically suited for OutLook at the moment.
    /// </summary>
    internal class WindowHook : NativeWindow, IDisposable
    {
        //Methods --------------
        [DllImport("user32.dll", SetLastError = true)]
        internal static extern int GetClassName(
            IntPtr                              hWnd, 
            System.Text.StringBuilder           bld, 
            int                                 nMaxCount
        );

        //c'tor/d'tor ----------
        protected internal WindowHook()            
        { 
        }

        internal WindowHook(IntPtr handle)
        {
            AssignHandle(handle);
        }
                    
            
        //Properties -----------
        #region ClassName {get;}
        /// <summary>
        ///     Gets the Window's class name.
        /// </summary>
        public string ClassName
        {
            get
            {
                return GetClassName(Handle);
            }
        }
        #endregion
        
        //Events -------------
        #region event Move
        /// <summary>
        ///     A simple event that let's a user of Outlook know that a Window has moved.
        /// </summary>
        public virtual event EventHandler Move;
        #endregion
        
        #region ~ WindowHook()
        /// <summary>
        ///     d'tor. Simply calls Dispose.
        /// </summary>
        ~WindowHook()
        {
            Dispose();
        }            
        #endregion        
        
        #region override void WndProc(ref System.Windows.Forms.Message m)
        /// <summary>
        ///     Override the inherited Window Procedure.
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case 71: //Get's fire when the window moves. WM_WINDOWPOSCHANGED is the Windows Message      
                    if (Move != null)
                    {
                        Move(this, new EventArgs());
                        }
                    break;
            }

            base.WndProc(ref m);
        }            
        #endregion  
        
        #region in terface IDisposable
        #region void Dispose()
        public virtual void Dispose()
        {
            ReleaseHandle();
            
            GC.SuppressFinalize(this);
        }
        #endregion
        #endregion
        
        #region String GetClassName(IntPtr hWnd)
        internal static string GetClassName(IntPtr hWnd)
        {
            StringBuilder bld = new StringBuilder(256);            
            GetClassName(hWnd, bld, 256);

            string  retVal = bld.ToString();
            
            return retVal;
        }
        #endregion
    }
}
