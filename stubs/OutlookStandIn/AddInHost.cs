// Part of the program that plays Outlook: creates a COM add-in by its ProgId and calls its entry
// points in Outlook's order. As in Outlook, an add-in whose OnConnection throws is not loaded and
// gets no further calls; an exception from any other call is reported and the host goes on.
using System;
using System.IO;
using Extensibility;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;

namespace OutlookStandIn
{
    public class AddInHost
    {
        private readonly ApplicationClass _application;
        private Array _custom = new object[0];

        public AddInHost(ApplicationClass application, string progId)
        {
            _application = application;
            ProgId = progId;
        }

        public string ProgId { get; private set; }

        public object AddIn { get; private set; }

        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Creates the add-in and connects it: OnConnection, then CTPFactoryAvailable when it
        /// consumes task panes.
        /// </summary>
        public void Connect(ICTPFactory taskPaneFactory)
        {
            string directory = Path.GetDirectoryName(typeof(AddInHost).Assembly.Location);
            IsLoaded = Call("CreateObject", () => AddIn = ComClassFinder.Create(ProgId, directory))
                       && Call("OnConnection", () => ((IDTExtensibility2)AddIn).OnConnection(_application, ext_ConnectMode.ext_cm_Startup, AddIn, ref _custom));
            if (IsLoaded && AddIn is ICustomTaskPaneConsumer consumer)
                Call("CTPFactoryAvailable", () => consumer.CTPFactoryAvailable(taskPaneFactory));
        }

        /// <summary>
        /// The add-in's customUI XML for this ribbon, or an empty string.
        /// </summary>
        public string GetCustomUI(string ribbonId)
        {
            string xml = string.Empty;
            if (IsLoaded && AddIn is IRibbonExtensibility ribbon)
                Call("GetCustomUI", () => xml = ribbon.GetCustomUI(ribbonId));
            return xml ?? string.Empty;
        }

        public void StartupComplete()
        {
            if (!IsLoaded)
                return;
            Call("OnAddInsUpdate", () => ((IDTExtensibility2)AddIn).OnAddInsUpdate(ref _custom));
            Call("OnStartupComplete", () => ((IDTExtensibility2)AddIn).OnStartupComplete(ref _custom));
        }

        public void Shutdown()
        {
            if (!IsLoaded)
                return;
            Call("OnBeginShutdown", () => ((IDTExtensibility2)AddIn).OnBeginShutdown(ref _custom));
            Call("OnDisconnection", () => ((IDTExtensibility2)AddIn).OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref _custom));
            IsLoaded = false;
        }

        /// <summary>
        /// Runs one call into the add-in; false when it threw.
        /// </summary>
        public bool Call(string name, Action call)
        {
            try
            {
                call();
                return true;
            }
            catch (Exception e)
            {
                Report(name, e);
                return false;
            }
        }

        public void Report(string name, Exception e)
        {
            Console.Error.WriteLine("{0}: {1} failed: {2}", ProgId, name, e.InnerException ?? e);
        }
    }
}
