using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;
using System.Windows.Forms;

namespace Vision.Service.ESM
{
    [RunInstaller(true)]
    public class Install : Installer
    {
        private Container components = null;

        public Install()
        {
            // This call is required by the Designer.
            this.InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>
        /// Runs the service's own setup with the /I switch once the installer has finished its
        /// steps.
        /// </summary>
        protected override void OnAfterInstall(IDictionary savedState)
        {
            Go.Main(new string[] { "/I"});
            base.OnAfterInstall(savedState);
        }

        protected override void OnBeforeUninstall(IDictionary savedState)
        {
            // Uninstall setup failures are shown to the user rather than thrown, so the uninstall
            // itself still goes ahead.
            try
			{
				Go.Main(new string[] { "/U" });
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			base.OnBeforeUninstall(savedState);
        }
    }
   
}
