/*
 * Acts as the COM-registered Office add-in object that Outlook loads. The constructor publishes
 * the instance to a static field and starts statistics and logging. OnConnection wraps the Outlook
 * application in an AddinContext and initializes it, and OnStartupComplete tells that context's
 * event dispatcher that startup is done. OnBeginShutdown uninitializes the context and clears the
 * static instance, and OnDisconnection then closes logging. The static Context and AddinContext
 * properties give other code access through that instance and return null before connection or
 * after shutdown. The second partial section serves ribbon callbacks by forwarding to a
 * MercedRibbon built in GetCustomUI, and it keeps the task pane factory that Outlook hands in.
 */
using System;
using Microsoft.Office.Core;
using System.Runtime.InteropServices;
using Extensibility;
using Microsoft.Office.Interop.Outlook;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.OutlookShell;
using stdole;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    [ProgId("Priberex.Merced.Outlook.AddIn")]
    [Guid("CB7172EF-245D-4db9-97F8-A416557FF12C")]
    [ComVisible(true)]
    public partial class MercedAddIn : Extensibility.IDTExtensibility2, ICustomTaskPaneConsumer, IRibbonExtensibility, IRibbonExtensibilityLoader, IRibbonExtensibilityImpl
    {


        /// <summary>
        /// The single live instance. The constructor sets it and Shutdown clears it, and the static
        /// Context and AddinContext properties read through it.
        /// </summary>
        public static MercedAddIn sGlobal = null;

        /// <summary>
        /// Follows sGlobal, then the add-in context, then its application manager, and returns null
        /// if any of these is missing. For example, it returns null before OnConnection has run or
        /// after OnBeginShutdown has run.
        /// </summary>
        public static Priberex.Merced.Outlook.Core.ApplicationContext Context
        {
            get
            {
                if (sGlobal != null && sGlobal._addinContext != null && sGlobal._addinContext.ApplicationManager != null)
                {
                    return sGlobal._addinContext.ApplicationManager.ApplicationContext;
                }
                return null;
            }
        }

        public static AddinContext AddinContext
        {
            get
            {
                if (sGlobal != null && sGlobal._addinContext != null)
                {
                    return sGlobal._addinContext;
                }
                return null;
            }
        }


        #region Private methodology


        /// <summary>
        /// Set in Connect with an "as" cast, so it is null if the host object is not an Outlook
        /// _Application.
        /// </summary>
        private Microsoft.Office.Interop.Outlook._Application _outlookApplication;

        private AddinContext _addinContext;

        #endregion

        #region Construction

        /// <summary>
        /// Runs when COM creates the add-in, before OnConnection. The instance is published first
        /// so that the static accessors can find it. Logging starts here and is disposed in
        /// OnDisconnection.
        /// </summary>
        public MercedAddIn()
        {
            sGlobal = this;
            InitializeSystemStatistics();
            LogUtilities.Initialize();
            LogUtilities.LogMethodCheckPoint("Construction complete");
        }
        public void OnAddInsUpdate(ref System.Array custom)
        {
            using (LogMethodInfoScope.Create())
            {
                Update();
            }
        }

        static void Update()
        {
        }

        #region IDTExtensibility2 Members

        public void OnBeginShutdown(ref System.Array custom)
        {
            using (LogMethodCheckPointScope.Create())
            {
                Shutdown();
            }
        }

        /// <summary>
        /// Uninitializes the context, then drops both the field and the global, so Context and
        /// AddinContext return null afterwards. If Uninitialize throws, the exception is reported
        /// rather than passed back to Outlook, and both references keep their values.
        /// </summary>
        void Shutdown()
        {
            try
            {
                _addinContext.Uninitialize();
                _addinContext = null;
                sGlobal = null;
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.HandleAndReport(ex);
            }
            finally
            {
            }
        }

        public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst, ref System.Array custom)
        {
            using (LogMethodCheckPointScope.Create())
            {
                Connect(application);
            }
        }

        /// <summary>
        /// Outlook statistics are recorded before the AddinContext is built and initialized, and
        /// visual styles are enabled last. Any failure goes to ExceptionHandler instead of escaping
        /// into Outlook's OnConnection call.
        /// </summary>
        void Connect(object application)
        {
            try
            {
                this._outlookApplication = application as Microsoft.Office.Interop.Outlook._Application;
                InitializeOutlookStatistics(_outlookApplication);

                _addinContext = new AddinContext(_outlookApplication);
                _addinContext.Initialize();
                System.Windows.Forms.Application.EnableVisualStyles();

            }
            catch (System.Exception ex)
            {
                ExceptionHandler.HandleAndReport(ex);
            }
            finally
            {
            }
        }

        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref System.Array custom)
        {
            using (LogMethodCheckPointScope.Create())
            {
                Disconnect();
            }
            // Runs after the checkpoint scope above has been disposed, so logging stays open for
            // that whole scope.
            LogUtilities.Dispose();
        }

        static void Disconnect()
        {
        }

        public void OnStartupComplete(ref System.Array custom)
        {
            using (LogMethodCheckPointScope.Create())
            {
                Startup();
            }



        }

        /// <summary>
        /// Called when Outlook is fully loaded
        /// </summary>
        void Startup()
        {
            try
            {
                // The startup notice is sent only when the context holds an application and either
                // Outlook is not 2010 or the EnableInOutlook2010 option is on. For example,
                // Outlook 2010 with the option off skips the notice entirely.
                bool isAvailable = _addinContext.Application != null
                                    && (OutlookUtilities.IsOutlook2010() == false || AddinContext.OptionsManager.EnableInOutlook2010);

                if (isAvailable)
                {
                    _addinContext.EventDispatcher.NotifyStartupComplete();
                }
             }
            catch (System.Exception ex)
            {
                ExceptionHandler.HandleAndReport(ex);
            }

        }
        private static void InitializeSystemStatistics()
        {
            using (LogMethodInfoScope.Create())
            {
                StatisticsManager.AddSystemStatistics();
            }
        }

        private static void InitializeOutlookStatistics(_Application application)
        {
            using (LogMethodInfoScope.Create())
            {
                StatisticsManager.AddOutlookStatistics(application);
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Called by Outlook to check if the add-in supports the new CTPs interface
        /// </summary>
        /// <param name="CTPFactoryInst"></param>
        public void CTPFactoryAvailable(Microsoft.Office.Core.ICTPFactory CTPFactoryInst)
        {
            // The factory is stored only on Outlook 2010 with the option enabled. In every other
            // case CTPFactoryInst stays null.
            if (OutlookUtilities.IsOutlook2010() && AddinContext.OptionsManager.EnableInOutlook2010)
            {
                _ctpFactoryInst = CTPFactoryInst;
            }
        }
    }


    // IRibbonExtensibility Members
    partial class MercedAddIn
    {
        #region private members
        /// <summary>
        /// Both fields are static, so they are shared across instances and outlive Shutdown, which
        /// clears only sGlobal.
        /// </summary>
        private static ICTPFactory _ctpFactoryInst;
        private static MercedRibbon _customRibbon;
        #endregion

        /// <summary>
        /// Called by Outlook when the Ribbon layout is loaded
        /// </summary>
        /// <param name="ribbonID">Context of Ribbon loaded</param>
        public string GetCustomUI(string ribbonID)
        {
            // Returns an empty string when the option is off, so Outlook receives no custom ribbon
            // markup. Each call with the option on builds a new MercedRibbon and replaces the
            // previous one.
            string xml = string.Empty;

            if (AddinContext.OptionsManager.EnableInOutlook2010)
            {
                CustomRibbon = new MercedRibbon();
                xml = CustomRibbon.GetCustomUI(ribbonID);
            }

            return xml;
        }

        public IRibbonExtensibilityImpl OnRibbonLoad(IRibbonUI ribbonUI)
        {
            // Gives the ribbon its UI handle and sets the show/hide button's initial pressed state
            // from EnableSidebar. The ribbon itself is returned as the callback implementation.
            CustomRibbon.RibbonUI = ribbonUI;
            CustomRibbon.SetShowHideButtonIsPressed(AddinContext.OptionsManager.EnableSidebar);
            return CustomRibbon;
        }

        /// <summary>
        /// This and the following callbacks forward to CustomRibbon, so they depend on GetCustomUI
        /// having created it with the option on.
        /// </summary>
        public IPictureDisp OnGetRibbonButtonImage(IRibbonControl control)
        {
            return CustomRibbon.OnGetRibbonButtonImage(control);
        }

        public void OnToggleRibbonButtonClick(IRibbonControl control, bool isPressed)
        {
            CustomRibbon.OnToggleRibbonButtonClick(control, isPressed);
        }

        public bool IsRibbonButtonPressed(IRibbonControl control)
        {
            return CustomRibbon.IsRibbonButtonPressed(control);
        }

        public void OnRibbonButtonClick(IRibbonControl control)
        {
            CustomRibbon.OnRibbonButtonClick(control);
        }

        public static ICTPFactory CTPFactoryInst
        {
            get
            {
                return _ctpFactoryInst;
            }
        }

        public static MercedRibbon CustomRibbon
        {
            get
            {
                return _customRibbon;
            }

            set
            {
                _customRibbon = value;
            }
        }
    }
}
