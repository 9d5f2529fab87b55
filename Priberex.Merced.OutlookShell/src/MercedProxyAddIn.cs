/*
 * Stands in for the Outlook add-in by forwarding every lifecycle, task pane and ribbon callback to
 * a backing add-in object. That object is created by type name from the assembly that
 * VersionLocator supplies. It is created on first use and cached in _mercedAddIn; the task pane,
 * ribbon XML and ribbon loader views are all casts of that one object. Ribbon control callbacks go
 * through _customRibbon instead, which OnRibbonLoad sets, so OnRibbonLoad must run before them.
 */
using System;
using System.Runtime.InteropServices;
using Priberex.Merced.CommonShell;

namespace Priberex.Merced.OutlookShell
{
    // This COM add-in is a proxy. The backing COM add-in is contained in a
    // separate assembly; the functionality it provides is available to this
    // proxy via the late binding methods of reflection.

    [ComVisible(true), 
     ProgId("Priberex.Merced.OutlookShell.AddIn"), 
     Guid("750B9750-0DE4-48ee-BA9C-6BD959FEA32B")]
    public class MercedProxyAddIn :
        Extensibility.IDTExtensibility2,
        Microsoft.Office.Core.ICustomTaskPaneConsumer,
        Microsoft.Office.Core.IRibbonExtensibility,
        global::Priberex.Merced.OutlookShell.IRibbonExtensibilityImpl
    {
        /// <summary>
        /// Full type name, namespace included, that CreateInstance looks up in the backing
        /// assembly; if no type has this name, no instance is created.
        /// </summary>
        private const string MercedAddInFullyQualifiedName = "Priberex.Merced.Outlook.Core.MercedAddIn";

        /// <summary>
        /// Null until a creation attempt succeeds; while it stays null, each access to MercedAddIn
        /// tries again.
        /// </summary>
        private Extensibility.IDTExtensibility2 _mercedAddIn;
        /// <summary>
        /// Holds whatever the loader returned from OnRibbonLoad; the four ribbon control callbacks
        /// below read it.
        /// </summary>
        private global::Priberex.Merced.OutlookShell.IRibbonExtensibilityImpl _customRibbon;

        #region IDTExtensibility2 Members

        public MercedProxyAddIn()
        {
        }

        public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, 
            object addInInst, ref Array custom)            
        {
            // Reading MercedAddIn here creates the backing instance if no earlier call has done
            // so.
            MercedAddIn.OnConnection(application, connectMode, addInInst, ref custom);
        }

        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, 
            ref Array custom)
        {
            MercedAddIn.OnDisconnection(disconnectMode, ref custom);
        }

        public void OnAddInsUpdate(ref Array custom)
        {
            MercedAddIn.OnAddInsUpdate(ref custom);
        }

        public void OnStartupComplete(ref Array custom)
        {
            MercedAddIn.OnStartupComplete(ref custom);
        }

        public void OnBeginShutdown(ref Array custom)
        {
            MercedAddIn.OnBeginShutdown(ref custom);
        }

        #endregion IDTExtensibility2 Members

        #region ICustomTaskPaneConsumer Members

        public void CTPFactoryAvailable(Microsoft.Office.Core.ICTPFactory CTPFactoryInst)
        {
            // MercedAddInCTP is null when the backing object does not implement
            // ICustomTaskPaneConsumer.
            MercedAddInCTP.CTPFactoryAvailable(CTPFactoryInst);
        }

        #endregion

        #region IRibbonExtensibility Members

        public string GetCustomUI(string ribbonID)
        {
            // Returns the custom UI XML that the backing object supplies for this ribbon ID.
            return MercedAddInRibbon.GetCustomUI(ribbonID);
        }

        #endregion

        #region IRibbonExtensibilityImpl Members

        public void OnRibbonLoad(Microsoft.Office.Core.IRibbonUI ribbon)
        {
            // forward to the loader, and store the returned custom ribbon
            _customRibbon = MercedAddInRibbonLoader.OnRibbonLoad(ribbon);
        }

        public stdole.IPictureDisp OnGetRibbonButtonImage(Microsoft.Office.Core.IRibbonControl control)
        {
            // Uses the ribbon object stored by OnRibbonLoad.
            return _customRibbon.OnGetRibbonButtonImage(control);
        }

        public void OnToggleRibbonButtonClick(Microsoft.Office.Core.IRibbonControl control, bool isPressed)
        {
            _customRibbon.OnToggleRibbonButtonClick(control, isPressed);
        }

        public bool IsRibbonButtonPressed(Microsoft.Office.Core.IRibbonControl control)
        {
            return _customRibbon.IsRibbonButtonPressed(control);
        }

        public void OnRibbonButtonClick(Microsoft.Office.Core.IRibbonControl control)
        {
            _customRibbon.OnRibbonButtonClick(control);
        }

        #endregion

        #region Private Helpers

        private Microsoft.Office.Core.ICustomTaskPaneConsumer MercedAddInCTP
        {
            get
            {
                // The 'as' cast yields null rather than throwing when the interface is absent or
                // no backing instance exists.
                return MercedAddIn as Microsoft.Office.Core.ICustomTaskPaneConsumer;
            }
        }

        private IRibbonExtensibilityLoader MercedAddInRibbonLoader
        {
            get
            {
                // does MercedAddIn implement IRibbonExtensibilityLoader?
                return MercedAddIn as IRibbonExtensibilityLoader;
            }
        }

        private Microsoft.Office.Core.IRibbonExtensibility MercedAddInRibbon
        {
            get
            {
                return MercedAddIn as Microsoft.Office.Core.IRibbonExtensibility;
            }
        }

        private Extensibility.IDTExtensibility2 MercedAddIn
        {
            get
            {
                // Returns the cached instance, so the assembly lookup runs only until one instance
                // exists.
                if (_mercedAddIn != null)
                    return _mercedAddIn;

                try
                {
                    // Assembly.CreateInstance calls the public parameterless constructor and
                    // returns null if the type is not found; the 'as' cast also gives null if the
                    // object lacks IDTExtensibility2.
                    _mercedAddIn = VersionLocator.MercedAssembly.CreateInstance(MercedAddInFullyQualifiedName)
                                   as Extensibility.IDTExtensibility2;
                }
                catch
                {
                    // assemblies are out-of-sync
                }

                // Null here means creation failed, so the next access tries again.
                return _mercedAddIn;
            }
        }

        #endregion
    }
}
