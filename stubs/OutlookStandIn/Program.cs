// The program that plays Outlook's part for the add-in: it loads the mailbox file it is given,
// opens an explorer on the Inbox, creates the add-in's COM class by its ProgId and calls it as
// Outlook 2010 does (OnConnection, CTPFactoryAvailable, GetCustomUI and the ribbon's onLoad,
// OnAddInsUpdate, OnStartupComplete; OnBeginShutdown and OnDisconnection when the window closes).
//
//     OutlookStandIn.exe MAILBOX.xml [PROGID]
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;
using OutlookMailbox;

namespace OutlookStandIn
{
    public static class Program
    {
        public const string AddInProgId = "Priberex.Merced.OutlookShell.AddIn";

        [STAThread]
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: OutlookStandIn.exe MAILBOX.xml [PROGID]   (PROGID defaults to " + AddInProgId + ")");
                return 2;
            }

            System.Windows.Forms.Application.EnableVisualStyles();
            var application = new ApplicationClass(Mailbox.Load(args[0]));
            var store = application.Mailbox.DefaultStore;
            var inbox = store.GetDefaultFolder(MailFolderKind.Inbox) ?? store.RootFolder;
            var explorer = application.Explorers.Add(application.Session.GetFolderFromID(inbox.EntryID));

            var host = new AddInHost(application, args.Length > 1 ? args[1] : AddInProgId);
            var taskPanes = new TaskPaneFactory(application);
            var window = new ExplorerForm(application, explorer, host);
            taskPanes.Windows[explorer] = window;
            application.Inspectors.NewInspector += inspector => window.BeginInvoke((Action)(() =>
            {
                var inspectorWindow = new InspectorForm(inspector);
                taskPanes.Windows[inspector] = inspectorWindow;
                inspectorWindow.FormClosed += (sender, e) => taskPanes.Windows.Remove(inspector);
                inspectorWindow.Show(window);
            }));

            host.Connect(taskPanes);
            window.ShowRibbon(new RibbonBar(host, host.GetCustomUI("Microsoft.Outlook.Explorer")));
            host.StartupComplete();
            Console.WriteLine("{0}: {1}", host.ProgId, host.IsLoaded ? "loaded (" + host.AddIn.GetType().Assembly.Location + ")" : "not loaded");

            System.Windows.Forms.Application.Run(window);
            return 0;
        }
    }
}
