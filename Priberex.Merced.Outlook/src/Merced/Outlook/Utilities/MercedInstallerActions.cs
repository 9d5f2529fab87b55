/*
 * Installer custom action that opens a support page, with the client id in its query, after the
 * product is uninstalled. RunInstaller(true) lets installer tooling find this class, and the
 * constructor attaches the AfterUninstall handler. Any exception from building or opening the URL
 * is logged through LogUtilities rather than propagated.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.Configuration.Install;

using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Utilities
{
    [RunInstaller(true)]
    public class MercedInstallerActions : Installer
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose, not during finalization, and
            // only if InitializeComponent created it.
            if (disposing && components != null)
            {
                components.Dispose();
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
            components = new System.ComponentModel.Container();
        }
        #endregion

        
        public MercedInstallerActions()
            : base()
        {
            InitializeComponent();
            this.AfterUninstall += new InstallEventHandler(AfterUninstallEventHandler);
        }

        private void AfterUninstallEventHandler(object sender, InstallEventArgs e)
        {
            try
            {
                // Reading ClientId sits inside the try, so a failure there is logged like a
                // failure to open the page.
                string clientId = ClientIdUtilities.ClientId;
                string url = String.Format("http://support.example/uninstall.html?id={0}", clientId);
                // Process.Start hands the URL to the shell, which opens it with the registered
                // handler, usually the default browser.
                Process.Start(url);  
            }
            catch (Win32Exception ex)
            {
                LogUtilities.LogError(String.Format("Exception in Uninstall custom action: {0}", ex.Message));
            }        
            catch (Exception ex)
            {
                LogUtilities.LogError(String.Format("Exception in Uninstall custom action: {0}", ex.Message));
            }
        }
    }   
}
