/*
 * Static helpers for an Outlook add-in that tie together Win32 window lookups in the running
 * Outlook process, the Outlook object model, and a Redemption RDO session. That session is created
 * through a COM ProgID and attached to Outlook's own MAPI session. Many item lookups pass through
 * GetMailItemFromEntryId, which tries several open flags and then keeps only supported message
 * classes, so the deep validity checks, selection helpers, verb readers and attachment listing all
 * share that filter. The session, the MAPIUtils helper and the current user are created lazily and
 * cached in static fields, and Initialize creates the session before MAPIUtils. Most validation
 * helpers read properties inside try blocks and turn any exception into a negative result instead
 * of letting it escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using System.Diagnostics;

using Microsoft.Office.Interop.Outlook;

using ADODB;
using Redemption;

using Priberex.Merced.Utilities;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Core;
using Priberex.Reporting;

namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// Holds only static members, and several of them are extension methods on Redemption and
    /// Outlook types, so callers use it both directly and through instance-style calls such as
    /// store.IsAccessible().
    /// </summary>
    public static class OutlookUtilities
    {
        /// <summary>
        /// Coarse release buckets filled only by DetermineOutlookVersion from the major number of
        /// the application's version string. Numbers below 9 map to OutlookOld, and any number
        /// above 12 other than 14 maps to OutlookNew.
        /// </summary>
        public enum OutlookVersion
        {
            OutlookOld,
            Outlook2000,
            Outlook2002,
            Outlook2003,
            Outlook2007,
            Outlook2010,
            OutlookNew
        }

        // Constants
        #region Constants
        private const string OUTLOOK_PROCESS_NAME = "outlook";
        /// <summary>
        /// Class searched for directly under the Outlook main window by the sidebar lookups, and
        /// searched for again one level deeper to find the internal sibling.
        /// </summary>
        private const string OUTLOOK_SIBLING_WINDOW_CLASS = "rctrl_renwnd32";
        /// <summary>
        /// Top-level window class matched together with the inspector caption in
        /// FindOutlookInspectorWindow; it has the same text as the sibling class above but is used
        /// in a different search.
        /// </summary>
        private const string INSPECTOR_WINDOW_CLASS = "rctrl_renwnd32";
        /// <summary>
        /// Child class looked up inside a found inspector window to return its sibling handle.
        /// </summary>
        private const string INSPECTOR_SIBLING_WINDOW_CLASS = "AfxWndW";
        /// <summary>
        /// Split point in the application version string; only the text before its first occurrence
        /// is parsed as the major number.
        /// </summary>
        private const string VERSION_SEPARATOR = ".";
        /// <summary>
        /// Format for the two date strings in GetAppointmentsWithPerson; those strings go only into
        /// the error report, not into the calendar query.
        /// </summary>
        private const string DATE_TIME_QUERY_FORMAT = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// Assigned to the AuthKey of both the RDO session and the MAPIUtils object right after
        /// each one is created.
        /// </summary>
        public const string REDEMPTION_AUTH_KEY = "REDEMPTION_AUTH_KEY_PLACEHOLDER";

        /// <summary>
        /// Open flags passed to GetMessageFromID and GetFolderFromID; GetMailItemFromEntryId ORs
        /// the two for its second attempt, 16 | 512 = 528.
        /// </summary>
        public const int MAPI_BEST_ACCESS = 16;
        public const int MAPI_NO_CACHE = 512;
        public const int PR_MESSAGE_DELIVERY_TIME = 0xE080003;
        /// <summary>
        /// These tags are read through MAPIUtils.HrGetOneProp and also turned into schema URLs
        /// below.
        /// </summary>
        public const int PR_LONGTERM_ENTRYID_PROP_TAG = 0x66670102;
        public const int PR_INTERNET_MESSAGE_ID_PROP_TAG = 0x10F01E;
        public const int PR_SENDER_EMAIL_ADDRESS_PROP_TAG = 0xC1F001E;
        public const int PR_CLIENT_SUBMIT_TIME_PROP_TAG = 0x390040;
        public const int PR_LAST_VERB_EXECUTED_PROP_TAG = 0x10810003;
        /// <summary>
        /// Format strings that GetLastActionStringVerb fills with the item's formatted last
        /// modification time.
        /// </summary>
        public const string ReplyActionFormat = "Replied on {0}";
        public const string ForwardActionFormat = "Forwarded on {0}";

        /// <summary>
        /// Builds a schema URL by writing the tag as eight upper-case hex digits after 0x. The
        /// template is a const, so it is already available here even though it is declared further
        /// down.
        /// </summary>
        public static string PR_LONGTERM_ENTRYID_SCHEMA_URL = string.Format(PROP_TAG_SCHEMA_URL_TEMPLATE, "0x" + PR_LONGTERM_ENTRYID_PROP_TAG.ToString("X8"));
        /// <summary>
        /// For example, 0x10F01E formatted with X8 is 0010F01E, so the URL ends in
        /// proptag/0x0010F01E.
        /// </summary>
        public static string PR_INTERNET_MESSAGE_ID_SCHEMA_URL = string.Format(PROP_TAG_SCHEMA_URL_TEMPLATE, "0x" + PR_INTERNET_MESSAGE_ID_PROP_TAG.ToString("X8"));
        public static string PR_CLIENT_SUBMIT_TIME_SCHEMA_URL = string.Format(PROP_TAG_SCHEMA_URL_TEMPLATE, "0x" + PR_CLIENT_SUBMIT_TIME_PROP_TAG.ToString("X8"));
        public static string PR_LAST_VERB_EXECUTED_SCHEMA_URL = string.Format(PROP_TAG_SCHEMA_URL_TEMPLATE, "0x" + PR_LAST_VERB_EXECUTED_PROP_TAG.ToString("X8"));
        public static string PR_RSS_ITEM_GUID_PROP_SCHEMA_URL = "http://schemas.microsoft.com/mapi/id/{00062041-0000-0000-C000-000000000046}/8903001F";
        public const string PROP_TAG_SCHEMA_URL_TEMPLATE = "http://schemas.microsoft.com/mapi/proptag/{0}";

        /// <summary>
        /// Verb numbers compared with the value read from the last-verb property. Reply and
        /// reply-all share the reply text, and any other value, including 0 when the property is
        /// absent, gives no text.
        /// </summary>
        public const int ACTION_NONE = 0;
        public const int ACTION_REPLY_ALL = 103;
        public const int ACTION_REPLY = 102;
        public const int ACTION_FORWARD = 104;

        /// <summary>
        /// Message class strings used by the two lists below; one list is matched exactly and the
        /// other by prefix.
        /// </summary>
        public const string MessageClassImap = "IPM.Imap";
        public const string MessageClassMessage = "IPM.Note";
        public const string MessageClassSignedMessage = "IPM.Note.SMIME.MultipartSigned";
        public const string MessageClassRss = "IPM.Post.Rss";
        public const string MessageClassContact = "IPM.Contact";

        /// <summary>
        /// Exact-match list used by IsSupportedMessageClass, and through it by
        /// GetMailItemFromEntryId to drop items of other classes; a class such as IPM.Note.Custom
        /// is not accepted here.
        /// </summary>
        public readonly static string[] SupportedMessagesClasses = new string[]
        {
            MessageClassMessage,
            MessageClassSignedMessage,
            MessageClassRss
        };

        /// <summary>
        /// Prefix list for IsSupportedFolderMessageClass. Because matching uses StartsWith,
        /// IPM.Note also accepts the signed class and any other class that begins with IPM.Note;
        /// IPM.Imap appears only in this list.
        /// </summary>
        public readonly static string[] SupportedFolderMessagesClasses = new string[]
        {
            MessageClassImap,
            MessageClassMessage,
            MessageClassRss
        };

        #endregion Constants

        #region Storage
        /// <summary>
        /// Shared RDO session, created on the first read of RedemptionSession and read or written
        /// only inside _redemptionSessionLock.
        /// </summary>
        private static RDOSession __redemptionSession = null;
        /// <summary>
        /// Cached MAPIUtils instance, created with double-checked locking on _mapiUtilsLock.
        /// </summary>
        private static MAPIUtils __mapiUtils = null;
        /// <summary>
        /// Cached current user entry, filled on the first read of CurrentUser without a lock and
        /// kept once it is non-null.
        /// </summary>
        private static RDOAddressEntry __currentUser = null;

        private static object _redemptionSessionLock = new object();
        private static object _mapiUtilsLock = new object();
        private static object _warmUpFoldersLock = new object();
        /// <summary>
        /// Set after the first complete pass of WarmUpFolderStores, under _warmUpFoldersLock, so
        /// later calls return at once.
        /// </summary>
        private static bool _foldersWarmedUp = false;
        #endregion Storage

        #region Initialization
        /// <summary>
        /// Forces RedemptionSession and then MAPIUtils into existence, so their creation cost is
        /// paid here rather than on a later first use; the locals exist only to trigger the
        /// getters.
        /// </summary>
        public static void Initialize()
        {
            using (LogMethodCheckPointScope checkPointScope = LogMethodCheckPointScope.Create())
            {
                // call each one of the lazy initialized properties
                // in the order that we want them initiailized
                var initWithLock = RedemptionSession;
                var initWihtoutLock = MAPIUtils;
            }
        }
        #endregion Initialization

        #region Windows
        /// <summary>
        /// Returns the main window of the first process named outlook, or zero when none is
        /// running. The order of processes returned by GetProcessesByName is not defined, and
        /// MainWindowHandle is zero when the process has no main window, so callers must handle a
        /// zero result either way.
        /// </summary>
        public static IntPtr FindOutlookWindow()
        {
            using (LogMethodInfoScope infoScope = LogMethodInfoScope.Create())
            {
                // get all current processes that are the outlook process
                Process[] processes = Process.GetProcessesByName(OUTLOOK_PROCESS_NAME);

                // GetProcessesByName matches the process name without the .exe extension.
                if (processes == null || processes.Length == 0)
                {
                    return IntPtr.Zero;
                }

                // assume the first instance is the correct one
                return processes[0].MainWindowHandle;
            }
        }

        /// <summary>
        /// Matches a top-level window by the inspector's class and exact caption. Two inspectors
        /// with the same caption resolve to the first one found. A null inspector, or one that is no
        /// Win32 window (no IOleWindow, as in the stand-in host), returns zero.
        /// </summary>
        public static IntPtr FindOutlookInspectorWindow(Microsoft.Office.Interop.Outlook.Inspector inspector)
        {
            using (LogMethodInfoScope infoScope = LogMethodInfoScope.Create())
            {
                IntPtr inspectorParentWindow = IntPtr.Zero;

                if (inspector is IOleWindow)
                {
                    inspectorParentWindow = SafeNativeMethods.FindWindowEx(
                        IntPtr.Zero,
                        IntPtr.Zero,
                        INSPECTOR_WINDOW_CLASS,
                        inspector.Caption);
                }

                return inspectorParentWindow;
            }
        }

        /// <summary>
        /// Returns the same handle as FindOutlookInspectorWindow, so here the parent and the
        /// matched inspector window are one handle.
        /// </summary>
        public static IntPtr FindOutlookInspectorParentWindow(Microsoft.Office.Interop.Outlook.Inspector inspector)
        {
            using (LogMethodInfoScope infoScope = LogMethodInfoScope.Create())
            {
                IntPtr inspectorWindow = FindOutlookInspectorWindow(inspector);

                return inspectorWindow;
            }
        }

        /// <summary>
        /// Looks for the first child of the matched inspector window that has class AfxWndW,
        /// whatever its caption. The result is zero when either the inspector window or that child
        /// is not found.
        /// </summary>
        public static IntPtr FindOutlookInspectorSiblingWindow(Microsoft.Office.Interop.Outlook.Inspector inspector)
        {
            using (LogMethodInfoScope infoScope = LogMethodInfoScope.Create())
            {
                IntPtr inspectorSiblingHandle = IntPtr.Zero;

                IntPtr inspectorWindow = FindOutlookInspectorWindow(inspector);
                if (inspectorWindow != IntPtr.Zero)
                {
                    inspectorSiblingHandle = SafeNativeMethods.FindWindowEx(
                        inspectorWindow,
                        IntPtr.Zero,
                        INSPECTOR_SIBLING_WINDOW_CLASS,
                        null);
                }

                return inspectorSiblingHandle;
            }
        }

        #region Child Windows
        /// <summary>
        /// Collects the handles of every descendant window, because EnumChildWindows also walks
        /// children of children. A null or zero parent simply yields whatever the native
        /// enumeration reports.
        /// </summary>
        public static List<IntPtr> GetChildWindows(IntPtr parent)
        {
            List<IntPtr> handles = new List<IntPtr>();
            // The list is passed to native code as a GCHandle pointer, so EnumWindow can recover
            // it from the callback's second argument. The handle is freed in finally even if the
            // enumeration throws.
            GCHandle gcHandle = GCHandle.Alloc(handles);
            try
            {
                SafeNativeMethods.EnumChildCallback childProc = new SafeNativeMethods.EnumChildCallback(EnumWindow);
                SafeNativeMethods.EnumChildWindows(parent, childProc, GCHandle.ToIntPtr(gcHandle));
            }
            finally
            {
                if (gcHandle.IsAllocated)
                {
                    gcHandle.Free();
                }
            }

            return handles;
        }

        /// <summary>
        /// Callback method to be used when enumerating windows.
        /// </summary>
        /// <param name="handle">Handle of the next window</param>
        /// <param name="pointer">Pointer to a GCHandle that holds a reference to the list to fill</param>
        /// <returns>True to continue the enumeration, false to bail</returns>
        private static bool EnumWindow(IntPtr handle, IntPtr pointer)
        {
            // Recovers the list that GetChildWindows wrapped in a GCHandle; any other target means
            // the pointer was not created by GetChildWindows, and the method throws.
            GCHandle gch = GCHandle.FromIntPtr(pointer);
            List<IntPtr> list = gch.Target as List<IntPtr>;
            if (list == null)
            {
                throw new InvalidCastException("GCHandle Target could not be cast as List<IntPtr>");
            }

            list.Add(handle);

            // Returning true keeps EnumChildWindows going, so every descendant is added.
            return true;
        }
        #endregion Child Windows

        /// <summary>
        /// Returns the first descendant of the Outlook window that is the to-do bar, or zero when
        /// the input is zero or nothing matches.
        /// </summary>
        public static IntPtr FindTodoWindow(IntPtr outlookWindow)
        {
            IntPtr handle = IntPtr.Zero;

            if (outlookWindow != IntPtr.Zero)
            {
                List <IntPtr> childWindows = GetChildWindows(outlookWindow);

                foreach (IntPtr childHandle in childWindows)
                {
                    if (IsTodoWindow(childHandle))
                    {
                        handle = childHandle;
                        break;
                    }
                }
            }
            return handle;
        }

        /// <summary>
        /// Lazy iterator: the child windows are enumerated only when the caller starts iterating,
        /// and a zero Outlook window yields nothing.
        /// </summary>
        public static IEnumerable<IntPtr> FindPluginWindows(IntPtr outlookWindow)
        {
            if (outlookWindow != IntPtr.Zero)
            {
                List<IntPtr> childWindows = GetChildWindows(outlookWindow);
                foreach (IntPtr childHandle in childWindows)
                {
                    if (IsPluginWindow(childHandle, outlookWindow))
                    {
                        yield return childHandle;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps only direct children of the Outlook window, checked through GetParent, because
        /// GetChildWindows also returns deeper descendants. The class name must also contain the
        /// Windows Forms window prefix.
        /// </summary>
        private static bool IsPluginWindow(IntPtr childHandle, IntPtr outlookWindow)
        {
            bool ret = false;
            StringBuilder sName = new StringBuilder(128);

            SafeNativeMethods.GetClassName(childHandle, sName, 128);

            if ((SafeNativeMethods.GetParent(childHandle) == outlookWindow) &&
                (sName.ToString().Contains("WindowsForms10.Window.8.app.0.")))
            {
                ret = true;
            }

            return ret;
        }

        private static bool IsTodoWindow(IntPtr childHandle)
        {
            bool ret = false;
            StringBuilder sName = new StringBuilder(128);

            SafeNativeMethods.GetClassName(childHandle, sName, 128);

            // The buffer is one longer than the reported text length to leave room for the
            // terminating null that GetWindowText writes.
            int captionLength = SafeNativeMethods.GetWindowTextLength(childHandle);
            StringBuilder sCaption = new StringBuilder(captionLength + 1);
            SafeNativeMethods.GetWindowText(childHandle, sCaption, sCaption.Capacity);

            // Both the class and the caption must match exactly, including case.
            if ((sName.ToString() == "WUNDERBAR") && (sCaption.ToString() == "ToDoBar"))
            {
                ret = true;
            }

            return ret;
        }

        #region Width Calculations
        /// <summary>
        /// Sums the widths of the visible plugin windows; hidden ones add nothing. For visible
        /// windows of 200 and 150 pixels and one hidden window, the result is 350. A zero Outlook
        /// window gives 0.
        /// </summary>
        public static int CalculateWidthOfPluginWindows(IntPtr outlookWindow)
        {
            IEnumerable<IntPtr> pluginWindows = FindPluginWindows(outlookWindow);
            IntPtr pluginWidth = IntPtr.Zero;

            foreach (IntPtr pluginWindow in pluginWindows)
            {
                if (SafeNativeMethods.IsWindowVisible(pluginWindow))
                {
                    pluginWidth = new IntPtr(pluginWidth.ToInt32() + GetWindowWidth(pluginWindow));
                }
            }
            pluginWindows = null;
            return pluginWidth.ToInt32();
        }

        public static int GetWindowWidth(IntPtr window)
        {
            return SafeNativeMethods.GetWindowRectangle(window).Width;
        }

        public static int GetWindowHeight(IntPtr window)
        {
            return SafeNativeMethods.GetWindowRectangle(window).Height;
        }

        /// <summary>
        /// Adds the width of every visible MsoCommandBar descendant of the dock window, then the
        /// to-do bar's width if that bar is visible. With visible command bars of 300 and 40 pixels
        /// and a visible to-do bar of 250, the result is 590.
        /// </summary>
        public static int CalculateWidthOfRightDockedWindows(IntPtr todoWindow, IntPtr ctpWindow)
        {
            IntPtr padding = IntPtr.Zero;
            List<IntPtr> childWindows = GetChildWindows(ctpWindow);

            foreach (IntPtr childHandle in childWindows)
            {
                StringBuilder sName = new StringBuilder(128);
                SafeNativeMethods.GetClassName(childHandle, sName, 128);

                if (sName.ToString() == "MsoCommandBar")
                {
                    if (SafeNativeMethods.IsWindowVisible(childHandle))
                    {
                        padding = new IntPtr(padding.ToInt32() + GetWindowWidth(childHandle));
                    }
                }
            }

            if (SafeNativeMethods.IsWindowVisible(todoWindow))
            {
                padding = new IntPtr(padding.ToInt32() + GetWindowWidth(todoWindow));
            }

            return padding.ToInt32();
        }
        #endregion Width Calculations

        #region Custom Task Pane Windows
        /// <summary>
        /// Returns the right-side command bar dock under the Outlook window; FindWindowEx searches
        /// only the immediate children of the parent it is given.
        /// </summary>
        public static IntPtr FindRightDockedCustomTaskPaneWindow(IntPtr outlookWindow)
        {
            // No Outlook window (the stand-in host has none): no pane window either.
            if (outlookWindow == IntPtr.Zero)
                return IntPtr.Zero;
            // "MsoCommandBarDock", "MsoDockRight"
            return SafeNativeMethods.FindWindowEx(
                outlookWindow,
                IntPtr.Zero,
                "MsoCommandBarDock",
                "MsoDockRight");
        }

        /// <summary>
        /// Two-step search: first the right dock under the Outlook window, then a command bar
        /// inside that dock whose caption equals the application name from resources. Changing that
        /// resource therefore changes which pane is found.
        /// </summary>
        public static IntPtr FindPrilatorCustomTaskPaneWindow(IntPtr outlookWindow)
        {
            // "MsoCommandBarDock", "MsoDockRight"
            var ctpWindow = SafeNativeMethods.FindWindowEx(
                outlookWindow,
                IntPtr.Zero,
                "MsoCommandBarDock",
                "MsoDockRight");

            // "MsoCommandBar", "MERCED".
            return SafeNativeMethods.FindWindowEx(
                ctpWindow,
                IntPtr.Zero,
                "MsoCommandBar",
                Properties.Resources.ApplicationName);
        }
        #endregion

        #region Sidebar Windows
        /// <summary>
        /// When docked internally, the sidebar parent is the first rctrl_renwnd32 child of the
        /// Outlook window; otherwise it is the Outlook window itself. A zero Outlook window gives
        /// zero in both modes, because the external case returns the input.
        /// </summary>
        public static IntPtr FindSideBarParentWindow(IntPtr outlookWindow, bool dockedInternally)
        {
            IntPtr sidebarParentWindow = IntPtr.Zero;

            if (outlookWindow != IntPtr.Zero)
            {
                // "rctrl_renwnd32"
                sidebarParentWindow = SafeNativeMethods.FindWindowEx(
                    outlookWindow,
                    IntPtr.Zero,
                    OUTLOOK_SIBLING_WINDOW_CLASS,
                    null);
            }

            IntPtr handle = dockedInternally ? sidebarParentWindow : outlookWindow;
            return handle;
        }

        /// <summary>
        /// Goes one level deeper than FindSideBarParentWindow. When docked internally it returns
        /// the rctrl_renwnd32 child of that first-level child; when docked externally it returns
        /// the first-level child. In both modes the sibling sits inside that mode's parent.
        /// </summary>
        public static IntPtr FindSideBarSiblingWindow(IntPtr outlookWindow, bool dockedInternally)
        {
            IntPtr sidebarParentWindow = IntPtr.Zero;
            IntPtr sidebarSiblingWindow = IntPtr.Zero;

            if (outlookWindow != IntPtr.Zero)
            {
                // "rctrl_renwnd32"
                sidebarParentWindow = SafeNativeMethods.FindWindowEx(
                    outlookWindow,
                    IntPtr.Zero,
                    OUTLOOK_SIBLING_WINDOW_CLASS,
                    null);

                // "rctrl_renwnd32"
                sidebarSiblingWindow = SafeNativeMethods.FindWindowEx(
                    sidebarParentWindow,
                    IntPtr.Zero,
                    OUTLOOK_SIBLING_WINDOW_CLASS,
                    null);
            }

            IntPtr handle = dockedInternally ? sidebarSiblingWindow : sidebarParentWindow;
            return handle;
        }
        #endregion Sidebar Windows
        #endregion Windows

        #region OutlookVersion
        /// <summary>
        /// Parses the major number before the first dot. For example, "14.0.0.1234" gives 14 and
        /// Outlook2010, and "12.0" gives Outlook2007. With no dot, or with a dot at index 0, the
        /// result stays OutlookOld, and a non-numeric major part makes int.Parse throw
        /// FormatException to the caller.
        /// </summary>
        public static OutlookVersion DetermineOutlookVersion(Microsoft.Office.Interop.Outlook._Application application)
        {
            // Define Outlook Version
            OutlookVersion outlookVersion = OutlookVersion.OutlookOld;
            string version = application.Version;
            int sep = version.IndexOf(VERSION_SEPARATOR);
            // A positive index guarantees a non-empty substring before parsing.
            if (sep > 0)
            {
                string majorVer = version.Substring(0, sep);
                int majorNum = int.Parse(majorVer);
                if (majorNum < 9)
                {
                    outlookVersion = OutlookVersion.OutlookOld;
                }
                else if (majorNum == 9)
                {
                    outlookVersion = OutlookVersion.Outlook2000;
                }
                else if (majorNum == 10)
                {
                    outlookVersion = OutlookVersion.Outlook2002;
                }
                else if (majorNum == 11)
                {
                    outlookVersion = OutlookVersion.Outlook2003;
                }
                else if (majorNum == 12)
                {
                    outlookVersion = OutlookVersion.Outlook2007;
                }
                else if (majorNum == 14)
                {
                    outlookVersion = OutlookVersion.Outlook2010;
                }
                else
                {
                    // Any major number above 12 other than 14 lands here.
                    outlookVersion = OutlookVersion.OutlookNew;
                }

                return outlookVersion;
            }

            return outlookVersion;
        }

        public static bool IsOutlook2010()
        {
            // Returns false while no add-in context exists; otherwise it reparses the version
            // string on every call.
            return MercedAddIn.AddinContext != null && DetermineOutlookVersion(MercedAddIn.AddinContext.Application) == OutlookVersion.Outlook2010;
        }

        #endregion OutlookVersion

        #region Items Validation Methods
        /// <summary>
        /// Returns the item's parent only when the item passes IsValid and the parent is a folder
        /// that also passes IsValid. A non-folder parent, or any exception, gives null.
        /// </summary>
        public static RDOFolder GetMailItemFolder(RDOMail mailItem)
        {
            RDOFolder folder = null;

            try
            {
                if (mailItem != null && mailItem.IsValid())
                {
                    object parent = mailItem.Parent;
                    if (parent != null && parent is RDOFolder)
                    {
                        RDOFolder folderParent = parent as RDOFolder;
                        if (folderParent.IsValid())
                        {
                            folder = folderParent;
                        }
                    }
                }
            }
            catch (Exception) { /* An unknown thropwn because of an invalid mail item */ }

            return folder;
        }

        /// <summary>
        /// Checks the validation of the mail item.
        /// </summary>
        /// <param name="mailItem">The mail item.</param>
        /// <param name="deepCheck">Do a deep check by getting a mailitem by entryid.</param>
        /// <returns>True for a valid mail item; otherwise, false.</returns>
        public static bool IsValidMailItem(RDOMail mailItem, bool deepCheck)
        {
            bool ret = false;

            try
            {
                if (mailItem != null)
                {
                    // MailItem invalid EntryID bug fixed for IMAP accounts.
                    string entryId = mailItem.EntryID;
                    if (!string.IsNullOrEmpty(entryId))
                    {
                        // MailItem invalid Subject/CreationTime fixed for IMAP accounts.
                        string subject = mailItem.Subject;

                        // A null or non-folder parent makes this as-cast null, so the next line
                        // throws and the catch reports the item as invalid.
                        RDOFolder parent = mailItem.Parent as RDOFolder;
                        string entryIdParent = parent.EntryID;

                        // Probe reads: the subject, parent ID and creation time are discarded,
                        // because only the chance that a stale item throws on them matters.
                        DateTime creationTimeCached = mailItem.CreationTime;
                        if (!deepCheck)
                        {
                            ret = true;
                        }
                        else
                        {
                            // Execute a deep check.
                            RDOMail mailItemNew = GetMailItemFromEntryId(entryId);
                            // The deep check reopens the item by entry ID through
                            // GetMailItemFromEntryId, which also rejects unsupported message
                            // classes. An item of another class therefore fails the deep check
                            // even when it exists. The reopened copy is released by the scope.
                            using (ComObjectScope objectScope = ComObjectScope.Create(mailItemNew))
                            {
                                if (mailItemNew != null)
                                {
                                    string entryIdNew = mailItemNew.EntryID;
                                    // Equal IDs show that the store still resolves the entry to
                                    // the same item.
                                    if (entryIdNew == entryId)
                                    {
                                        ret = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) { /* An unknown thropwn because of an invalid mail item */ }

            return ret;
        }

        /// <summary>
        /// Same probe-and-reopen logic for an Outlook object-model item; the deep check compares
        /// the ID with a Redemption reopen of the same entry.
        /// </summary>
        public static bool IsValidMailItem(Microsoft.Office.Interop.Outlook.MailItem mailItem, bool deepCheck)
        {
            bool ret = false;

            try
            {
                if (mailItem != null)
                {
                    // MailItem invalid EntryID bug fixed for IMAP accounts.
                    string entryId = mailItem.EntryID;
                    if (!string.IsNullOrEmpty(entryId))
                    {
                        // MailItem invalid Subject/CreationTime fixed for IMAP accounts.
                        string subject = mailItem.Subject;
                        DateTime creationTimeCached = mailItem.CreationTime;
                        if (!deepCheck)
                        {
                            ret = true;
                        }
                        else
                        {
                            // Execute a deep check.
                            RDOMail mailItemNew = GetMailItemFromEntryId(entryId);
                            using (ComObjectScope objectScope = ComObjectScope.Create(mailItemNew))
                            {
                                if (mailItemNew != null)
                                {
                                    string entryIdNew = mailItemNew.EntryID;
                                    if (entryIdNew == entryId)
                                    {
                                        ret = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) { /* An unknown thropwn because of an invalid mail item */ }

            return ret;
        }

        /// <summary>
        /// Post items are also reopened as RDOMail, so only post classes in
        /// SupportedMessagesClasses, such as IPM.Post.Rss, pass the deep check.
        /// </summary>
        public static bool IsValidPostItem(Microsoft.Office.Interop.Outlook.PostItem postItem, bool deepCheck)
        {
            bool ret = false;

            try
            {
                if (postItem != null)
                {
                    // MailItem invalid EntryID bug fixed for IMAP accounts.
                    string entryId = postItem.EntryID;
                    if (!string.IsNullOrEmpty(entryId))
                    {
                        // MailItem invalid Subject/CreationTime fixed for IMAP accounts.
                        string subject = postItem.Subject;
                        DateTime creationTimeCached = postItem.CreationTime;
                        if (!deepCheck)
                        {
                            ret = true;
                        }
                        else
                        {
                            // Execute a deep check.
                            RDOMail mailItemNew = GetMailItemFromEntryId(entryId);
                            using (ComObjectScope objectScope = ComObjectScope.Create(mailItemNew))
                            {
                                if (mailItemNew != null)
                                {
                                    string entryIdNew = mailItemNew.EntryID;
                                    if (entryIdNew == entryId)
                                    {
                                        ret = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) { /* An unknown thropwn because of an invalid mail item */ }

            return ret;
        }

        /// <summary>
        /// Reads the kind, the name, the IPM root and its folder collection. A null root folder
        /// throws on the last read, which counts as invalid like any other exception.
        /// </summary>
        public static bool IsValidStore(RDOStore store)
        {
            bool ret = false;

            try
            {
                if (store != null)
                {
                    var storeKind = store.StoreKind;
                    var storeName = store.Name;
                    var storeIPMRootFolder = store.IPMRootFolder;
                    var storeIPMRootFolders = storeIPMRootFolder.Folders;
                    ret = true;
                }
            }
            catch (Exception) { /* An unknown thropwn because of an invalid store */ }

            return ret;
        }

        /// <summary>
        /// Only an UnauthorizedAccessException marks the folder as inaccessible; any other
        /// exception is swallowed and the folder still counts as accessible.
        /// </summary>
        private static bool IsDefaultFolderAccessible(RDOStore store,
            rdoDefaultFolders folderType)
        {
            bool ret = true;

            try
            {
                store.GetDefaultFolder(folderType);
            }
            catch (UnauthorizedAccessException)
            {
                ret = false;
            }
            catch (Exception) { }

            return ret;
        }

        /// <summary>
        /// Session-level twin of IsDefaultFolderAccessible with the same rule: only access denial
        /// returns false.
        /// </summary>
        private static bool IsSessionDefaultFolderAccessible(RDOSession session,
            rdoDefaultFolders folderType)
        {
            bool ret = true;

            try
            {
                session.GetDefaultFolder(folderType);
            }
            catch (UnauthorizedAccessException)
            {
                ret = false;
            }
            catch (Exception) { }

            return ret;
        }

        /// <summary>
        /// Public-folder and unknown stores are rejected first, and the &amp;&amp; chain stops
        /// there, so their default folders are never opened. Other stores must open both Inbox and
        /// Sent Items without access denial.
        /// </summary>
        public static bool IsAccessible(this RDOStore store)
        {
            return (store.StoreKind != TxStoreKind.skPublicFolders &&
                store.StoreKind != TxStoreKind.skUnknown &&
                IsDefaultFolderAccessible(store, rdoDefaultFolders.olFolderInbox) &&
                IsDefaultFolderAccessible(store, rdoDefaultFolders.olFolderSentMail));
        }

        /// <summary>
        /// Checks the session's default Inbox and Sent Items; Sent Items is tried only when Inbox
        /// passes.
        /// </summary>
        public static bool IsAccessible(this RDOSession session)
        {
            return (IsSessionDefaultFolderAccessible(session, rdoDefaultFolders.olFolderInbox) &&
                IsSessionDefaultFolderAccessible(session, rdoDefaultFolders.olFolderSentMail));
        }

        /// <summary>
        /// Probe reads of the ID, the account type and the Exchange flag; the result is true when
        /// none of them throws.
        /// </summary>
        public static bool IsValidAccount(RDOAccount account)
        {
            bool ret = false;

            try
            {
                if (account != null)
                {
                    var accountId = account.ID;
                    var accountType = account.AccountType;
                    var isExchange = account.IsExchange;

                    ret = true;
                }
            }
            catch (Exception) { /* An unknown thropwn because of an invalid store */ }

            return ret;
        }

        /// <summary>
        /// Probe reads of the name, SMTP address, first name and last name; the result is true when
        /// none of them throws.
        /// </summary>
        public static bool IsValidAddress(RDOAddressEntry address)
        {
            bool ret = false;

            try
            {
                if (address != null)
                {
                    var addressName = address.Name;
                    var addressSmtp = address.SMTPAddress;
                    var addressFirstName = address.FirstName;
                    var addressLastName = address.LastName;

                    ret = true;
                }
            }
            catch (Exception) { /* An unknown thropwn because of an invalid address */ }

            return ret;
        }

        /// <summary>
        /// Gives an empty string when reading MimeTag throws, which includes a null attachment.
        /// </summary>
        public static string GetAttachmentMimeTag(RDOAttachment attachment)
        {
            string strMimeTag = string.Empty;

            try
            {
                strMimeTag = attachment.MimeTag;

            }
            catch (Exception) { }

            return strMimeTag;
        }

        public static bool IsValidAttachment(RDOAttachment attachment)
        {
            bool ret = false;

            try
            {
                // A null attachment, or an exception while reading its properties, leaves the
                // result false.
                if (attachment != null)
                {
                    ret = !(attachment.Hidden ||
                        (attachment.DisplayName == "Untitled") ||
                        (GetAttachmentMimeTag(attachment) == "multipart/signed") ||
                        (attachment.Type != rdoAttachmentType.olByValue &&
                            attachment.Type != rdoAttachmentType.olEmbeddeditem));

                    ret = true;
                }
            }
            catch (Exception) { /* An unknown thropwn because of an invalid folder */ }

            return ret;
        }

        /// <summary>
        /// Checks the validation of the folder.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="deepCheck">Do a deep check by getting a folder by entryid.</param>
        /// <returns>True for a valid folder; otherwise, false.</returns>
        public static bool IsValidFolder(RDOFolder folder, bool deepCheck)
        {
            bool ret = false;

            try
            {
                if (folder != null)
                {
                    // MailItem invalid EntryID bug fixed for IMAP accounts.
                    string entryId = folder.EntryID;
                    // An empty entry ID counts as invalid before any further reads; the Name read
                    // below serves only to make a stale folder throw.
                    if (!string.IsNullOrEmpty(entryId))
                    {
                        // MailItem invalid Subject/CreationTime fixed for IMAP accounts.
                        string name = folder.Name;
                        if (!deepCheck)
                        {
                            ret = true;
                        }
                        else
                        {
                            // Execute a deep check.
                            RDOFolder folderNew = GetFolderFromEntryId(entryId);
                            // The deep check reopens the folder with best access and compares
                            // entry IDs; the reopened folder is released by the scope.
                            using (ComObjectScope objectScope = ComObjectScope.Create(folderNew))
                            {
                                if (folderNew != null)
                                {
                                    string entryIdNew = folderNew.EntryID;
                                    if (entryIdNew == entryId)
                                    {
                                        ret = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) { /* An unknown thropwn because of an invalid folder */ }

            return ret;
        }

        /// <summary>
        /// Checks the validation of the folder.
        /// </summary>
        /// <param name="folder">The folder.</param>
        /// <param name="deepCheck">Do a deep check by getting a folder by entryid.</param>
        /// <returns>True for a valid folder; otherwise, false.</returns>
        public static bool IsValidFolder(Microsoft.Office.Interop.Outlook.MAPIFolder folder, bool deepCheck)
        {
            bool ret = false;

            try
            {
                if (folder != null)
                {
                    // MailItem invalid EntryID bug fixed for IMAP accounts.
                    string entryId = folder.EntryID;
                    if (!string.IsNullOrEmpty(entryId))
                    {
                        // MailItem invalid Subject/CreationTime fixed for IMAP accounts.
                        string name = folder.Name;
                        if (!deepCheck)
                        {
                            ret = true;
                        }
                        else
                        {
                            // Execute a deep check.
                            RDOFolder folderNew = GetFolderFromEntryId(entryId);
                            // The Outlook folder's entry ID is reopened through the Redemption
                            // session, so both object models must resolve the same folder.
                            using (ComObjectScope objectScope = ComObjectScope.Create(folderNew))
                            {
                                if (folderNew != null)
                                {
                                    string entryIdNew = folderNew.EntryID;
                                    if (entryIdNew == entryId)
                                    {
                                        ret = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception) { /* An unknown thropwn because of an invalid folder */ }

            return ret;
        }

        /// <summary>
        /// True only when the explorer's current folder is valid and its entry ID equals the outbox
        /// ID held by the folder settings manager; any null link in that chain gives false.
        /// CurrentFolder is fetched again for each test.
        /// </summary>
        public static bool IsSelectionInOutboxFolder(this Microsoft.Office.Interop.Outlook.Explorer explorer)
        {
            if (Context != null &&
                explorer != null &&
                Context.FolderSettingsManager != null &&
                explorer.CurrentFolder != null &&
                explorer.CurrentFolder.IsValid() &&
                Context.FolderSettingsManager.OutboxEntryId == explorer.CurrentFolder.EntryID)
            {
                return true;
            }

            return false;
        }
        #endregion Items

        #region GetItem By Entry ID
        /// <summary>
        /// Converts an index document ID to an entry ID and opens that ID, so the usual open
        /// attempts and class filter apply.
        /// </summary>
        public static RDOMail GetMailItemFromDocumentId(string documentId)
        {
            RDOMail mailItem = null;

            string entryId = IndexerUtilities.GetEntryIdFromIndex(documentId);
            mailItem = GetMailItemFromEntryId(entryId);

            return mailItem;
        }

        /// <summary>
        /// Opens the item through the Outlook session. A non-mail item gives null from the as-cast,
        /// and any exception, including one from a missing context, also gives null.
        /// </summary>
        public static Microsoft.Office.Interop.Outlook.MailItem GetOutlookMailItemFromEntryId(string entryId)
        {
            Microsoft.Office.Interop.Outlook.MailItem mailItem = null;
            ApplicationContext context = MercedAddIn.Context;

            try
            {
                mailItem = context.GetApplication().Session.GetItemFromID(entryId) as Microsoft.Office.Interop.Outlook.MailItem;
            }
            catch (Exception) { }

            return mailItem;
        }

        /// <summary>
        /// Post counterpart of GetOutlookMailItemFromEntryId, with the same rule of returning null
        /// on failure.
        /// </summary>
        public static Microsoft.Office.Interop.Outlook.PostItem GetOutlookPostItemFromEntryId(string entryId)
        {
            Microsoft.Office.Interop.Outlook.PostItem postItem = null;
            ApplicationContext context = MercedAddIn.Context;

            try
            {
                postItem = context.GetApplication().Session.GetItemFromID(entryId) as Microsoft.Office.Interop.Outlook.PostItem;
            }
            catch (Exception) { }

            return postItem;
        }

        /// <summary>
        /// Created once under the lock from the OutlookConnectorAPI ProgID, given the auth key, and
        /// bound to Outlook's own MAPI session object so both share one logon. When the ProgID does
        /// not resolve, the failure is reported and null is returned; the field stays null, so the
        /// next read tries again.
        /// </summary>
        public static RDOSession RedemptionSession
        {
            get
            {
                lock (_redemptionSessionLock)
                {
                    if (__redemptionSession == null)
                    {
                        Type redemptionType = ComUtilities.GetTypeFromProgID("OutlookConnectorAPI.OutlookRDOSession");
                        if (redemptionType != null)
                        {
                            __redemptionSession = (RDOSession)Activator.CreateInstance(redemptionType);
                            __redemptionSession.AuthKey = REDEMPTION_AUTH_KEY;

                            // Use outlook session handle.
                            __redemptionSession.MAPIOBJECT = MercedAddIn.Context.GetApplication().Session.MAPIOBJECT;

                            // Type.Missing fills every optional parameter of Logon, so the
                            // defaults apply.
                            if (!__redemptionSession.LoggedOn)
                            {
                                __redemptionSession.Logon(Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                            }
                        }
                        else
                        {
                            ExceptionHandler.HandleAndReport(new Exception("Create OutlookConnectorAPI seesion failed"));
                        }
                    }
                }

                // Always return the internalSession, to avoid using outside the lock
                return __redemptionSession;
            }
        }

        /// <summary>
        /// The profile name comes from the MAPIUtils helper, which is created on first use.
        /// </summary>
        public static string CurrentProfileName
        {
            get { return MAPIUtils.CurrentProfileName; }
        }

        /// <summary>
        /// Runs once per process. Under the lock it walks every store in the session and opens the
        /// Inbox of each valid, non-public, accessible store by entry ID. A failure on one store is
        /// logged and the loop moves on. The flag is set after the pass even if some stores failed,
        /// so those stores are not retried, and other callers block on the lock until the first
        /// pass completes.
        /// </summary>
        public static void WarmUpFolderStores()
        {
            using (LogMethodInfoScope infoScope = LogMethodInfoScope.Create())
            {
                lock (_warmUpFoldersLock)
                {
                    if (!_foldersWarmedUp)
                    {
                        foreach (RDOStore store in RedemptionSession.Stores)
                        {
                            try
                            {
                                // Check if it is a valid Store based on the store kind.
                                if (store.IsValid() &&
                                    store.StoreKind != TxStoreKind.skPublicFolders &&
                                    store.IsAccessible())
                                {
                                    // Only the Inbox's entry ID is used afterwards; the folder
                                    // object returned by this call is not kept.
                                    RDOFolder inbox = store.GetDefaultFolder(rdoDefaultFolders.olFolderInbox);
                                    if (inbox != null)
                                    {
                                        // get folder by entry id to cache all folders of this store
                                        var inboxId = inbox.EntryID;
                                        // Load all Folders of this Store into the Folder Cache
                                        GetFolderFromEntryId(inboxId);
                                    }
                                }
                            }
                            catch (Exception exc)
                            {
                                // An unknown error thrown for specific store(s).
                                ExceptionHandler.HandleAndReport(exc, ReportingMode.Log);
                            }
                        }

                        _foldersWarmedUp = true;
                    }
                }
            }
        }

        /// <summary>
        /// Double-checked locking: the unlocked null test avoids taking the lock after creation,
        /// and the second test inside the lock stops two threads from both creating an instance.
        /// </summary>
        public static MAPIUtils MAPIUtils
        {
            get
            {
                if (__mapiUtils == null)
                {
                    lock (_mapiUtilsLock)
                    {
                        if (__mapiUtils == null)
                        {
                            Type redemptionUtilsType = ComUtilities.GetTypeFromProgID("OutlookConnectorAPI.OutlookMAPIUtils");
                            __mapiUtils = (MAPIUtils)Activator.CreateInstance(redemptionUtilsType);
                            __mapiUtils.AuthKey = REDEMPTION_AUTH_KEY;
                        }
                    }
                }

                return __mapiUtils;
            }
        }

        /// <summary>
        /// Returns 0 when the property is absent; callers compare the result with the ACTION_
        /// constants. A value that is not an int would throw on the unboxing cast.
        /// </summary>
        public static int GetLastExecutedVerb(object mapiObject)
        {
            int verb = 0;

            object verbObject = MAPIUtils.HrGetOneProp(mapiObject, PR_LAST_VERB_EXECUTED_PROP_TAG);
            if (verbObject != null)
            {
                verb = (int)verbObject;
            }
            return verb;
        }

        /// <summary>
        /// Extension on any MAPI object. An absent property gives an empty string, while a value
        /// that is not a string gives null from the as-cast.
        /// </summary>
        public static string GetInternetMessageId(this object mapiObject)
        {
            string messageId = string.Empty;

            object messageIdObject = MAPIUtils.HrGetOneProp(mapiObject, PR_INTERNET_MESSAGE_ID_PROP_TAG);
            if (messageIdObject != null)
            {
                messageId = messageIdObject as string;
            }

            return messageId;
        }

        /// <summary>
        /// An absent property gives DateTime.MinValue, which callers can treat as no submit time.
        /// </summary>
        public static DateTime GetClientSubmitTime(this object mapiObject)
        {
            DateTime submitTime = DateTime.MinValue;

            object timestampObject = MAPIUtils.HrGetOneProp(mapiObject, PR_CLIENT_SUBMIT_TIME_PROP_TAG);
            if (timestampObject != null)
            {
                submitTime = (DateTime)timestampObject;
            }

            return submitTime;
        }

        /// <summary>
        /// Wraps GetMessageFromID so an unresolvable entry ID gives null and a trace line. Only
        /// COMException is caught, so other exceptions still propagate.
        /// </summary>
        private static RDOMail SafeGetMessageFromId(string entryId, object store, object flags)
        {
            RDOMail ret = null;
            try
            {
                // flags - see docs: we want the best access we have
                ret = RedemptionSession.GetMessageFromID(entryId, store, flags);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // invalid entryid - return null
                TraceEx.WriteLine("GetMessageFromID failed for entryId {0}", entryId);
            }
            return ret;
        }

        /// <summary>
        /// Gets an mail item object from entry id from MSOutlook by Redemption API.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <returns></returns>
        public static RDOMail GetMailItemFromEntryId(string entryId)
        {
            RDOMail ret = null;

            RDOMail item = null;
            if (!string.IsNullOrEmpty(entryId))
            {
                if (item == null)
                {
                    // ok, try with MAPI_BEST_ACCESS only
                    item = SafeGetMessageFromId(entryId, null, MAPI_BEST_ACCESS);
                }

                // A message that opens but has a null Body is opened again with the no-cache flag
                // added, and the second result replaces the first.
                if (item == null || item.Body == null)
                {
                    // POP3: try with MAPI_BEST_ACCESS | MAPI_NO_CACHE
                    item = SafeGetMessageFromId(entryId, null, MAPI_BEST_ACCESS | MAPI_NO_CACHE);
                }

                // Last resort without flags, used only when both flagged opens returned null.
                if (item == null)
                {
                    // try without any flags
                    item = SafeGetMessageFromId(entryId, null, null);
                }
            }

            // An opened item of an unsupported class, such as an IPM.Contact entry, is released
            // here and null is returned. Callers therefore only receive items whose class is in
            // SupportedMessagesClasses and that pass the shallow validity check.
            if (item != null)
            {
                // Filter supported items only
                // A shallow check: the deep one reopens the item through this method again.
                if (item.IsValid(false) && IsSupportedMessageClass(item.MessageClass))
                {
                    ret = item;
                }
                else
                {
                    // un-supported item - release
                    ComUtilities.ReleaseComObject(item);
                }
            }

            return ret;
        }

        /// <summary>
        /// Gets an folder object from entry id from Outlook by Redemption API.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <returns></returns>
        public static RDOFolder GetFolderFromEntryId(string entryId)
        {
            RDOFolder folder = null;
            try
            {
                if (!string.IsNullOrEmpty(entryId))
                {
                    // Flags - see docs: we want the best access we have.
                    folder = RedemptionSession.GetFolderFromID(entryId, null, MAPI_BEST_ACCESS);
                }
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // Invalid entryid - return null.
                LogUtilities.LogInfo("Unable to get folder for entryId " + entryId);
            }

            return folder;
        }

        /// <summary>
        /// Gets the current user.
        /// </summary>
        public static RDOAddressEntry CurrentUser
        {
            // Cached after the first non-null read, and a null result is fetched again on the next
            // read; no lock is taken.
            get
            {
                if (__currentUser == null)
                {
                    __currentUser = RedemptionSession.CurrentUser;
                }

                return __currentUser;
            }
        }

        /// <summary>
        /// Gets the current user address.
        /// </summary>
        public static string CurrentUserAddress
        {
            // Throws when CurrentUser is null.
            get { return CurrentUser.SMTPAddress; }
        }

        /// <summary>
        /// Tries to get the self from the Outlook object model.
        /// </summary>
        /// <param name="self">The self.</param>
        /// <returns></returns>
        public static bool TryGetSelf(out PersonItem self)
        {
            // Name of Current User who is logged in to outlook is not available through REDEMPTION, hence using 'Full Name'
            string userFullName = String.Format("{0} {1}", RedemptionSession.CurrentWindowsUser.FirstName, RedemptionSession.CurrentWindowsUser.LastName);
            // The method always returns true; a failure while reading the Windows user throws
            // instead of returning false. The name is the first and last name joined by a single
            // space.
            self = PersonItem.Create(null, userFullName, RedemptionSession.CurrentWindowsUser.SMTPAddress, string.Empty);
            return true;
        }

        /// <summary>
        /// Gets the last executed verb.
        /// </summary>
        public static int GetLastVerbExecutedByEntryId(string entryId)
        {
            int lastVerb = 0;

            // An empty ID, an item that cannot be opened, or an unsupported class all give 0. The
            // opened item is released by the scope after the verb has been read.
            if (!string.IsNullOrEmpty(entryId))
            {
                RDOMail replyMail = GetMailItemFromEntryId(entryId);
                using (ComObjectScope replyMailScope = ComObjectScope.Create(replyMail))
                {
                    if (replyMail != null)
                    {
                        object replyMapiObj = replyMail.MAPIOBJECT;
                        lastVerb = GetLastExecutedVerb(replyMapiObj);
                    }
                }
            }

            return lastVerb;
        }

        /// <summary>
        /// Gets the last executed verb.
        /// </summary>
        public static string GetLastActionStringVerb(RDOMail mailItem)
        {
            string lastActionString = string.Empty;

            if (mailItem != null)
            {
                object replyMapiObj = mailItem.MAPIOBJECT;
                int lastVerb = GetLastExecutedVerb(replyMapiObj);

                // The date in the resulting text is taken from the item's last modification time.
                DateTime lastTimeStamp = mailItem.LastModificationTime;
                string timeString = lastTimeStamp.ToShortDateTimeString();

                // Verbs 102 and 103 both produce the reply text and 104 produces the forward text;
                // any other verb, including 0, leaves the empty string.
                if (lastVerb == ACTION_REPLY || lastVerb == ACTION_REPLY_ALL)
                {
                    lastActionString = string.Format(ReplyActionFormat, timeString);
                }
                else if (lastVerb == ACTION_FORWARD)
                {
                    lastActionString = string.Format(ForwardActionFormat, timeString);
                }
            }

            return lastActionString;
        }
        #endregion Get Item By Entry ID

        #region Functionality
        /// <summary>
        /// Gets contact item from entry id from outlook by mapi.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <returns></returns>
        public static RDOContactItem GetContactItemFromEntryId(string entryId)
        {
            // Any exception gives null, and an item that is not a contact is dropped by the
            // as-cast.
            RDOContactItem contactItem = null;

            try
            {
                contactItem = RedemptionSession.GetMessageFromID(entryId) as RDOContactItem;
            }
            catch (Exception) { }

            return contactItem;
        }

        /// <summary>
        /// Gets appointment item from entry id from outlook by Redemption API.
        /// </summary>
        /// <param name="entryId">The entry id.</param>
        /// <returns></returns>
        public static RDOAppointmentItem GetAppointmentItemFromEntryId(string entryId)
        {
            // Empty IDs skip the lookup. Only COMException is caught and reported, and an item
            // that is not an appointment comes back null from the as-cast.
            RDOAppointmentItem appointmentItem = null;

            try
            {
                if (!string.IsNullOrEmpty(entryId))
                {
                    appointmentItem = RedemptionSession.GetMessageFromID(entryId) as RDOAppointmentItem;
                }
            }
            catch (System.Runtime.InteropServices.COMException exc)
            {
                ExceptionHandler.HandleAndReport(exc);
            }

            return appointmentItem;
        }

        /// <summary>
        /// Delegates to the RDO reader: entryId is empty and the result false when the item is null
        /// or its EntryID cannot be read.
        /// </summary>
        public static bool TryGetEntryIdFromMailItem(RDOMail mailItem, out string entryId)
        {
            entryId = string.Empty;
            bool ret = false;

            ret = TrySafeGetEntryIdFromMailItem(mailItem, out entryId);

            return ret;
        }

        /// <summary>
        /// A null item gives false with an empty ID; COM, invalid-object and access-violation
        /// failures are reported and also give false.
        /// </summary>
        private static bool TrySafeGetEntryIdFromOutlookMailItem(Microsoft.Office.Interop.Outlook.MailItem mailItem, out string entryId)
        {
            entryId = string.Empty;
            bool ret = false;

            try
            {
                if (mailItem != null)
                {
                    entryId = mailItem.EntryID;
                    ret = true;
                }
            }
            catch (System.Runtime.InteropServices.COMException exc)
            {
                ExceptionHandler.HandleAndReport(exc);
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException exc2)
            {
                ExceptionHandler.HandleAndReport(exc2);
            }
            catch (System.AccessViolationException exc3)
            {
                ExceptionHandler.HandleAndReport(exc3);
            }

            return ret;
        }

        /// <summary>
        /// Same contract as the Outlook overload, applied to a Redemption item.
        /// </summary>
        private static bool TrySafeGetEntryIdFromMailItem(RDOMail mailItem, out string entryId)
        {
            entryId = string.Empty;
            bool ret = false;

            try
            {
                if (mailItem != null)
                {
                    entryId = mailItem.EntryID;
                    ret = true;
                }
            }
            catch (System.Runtime.InteropServices.COMException exc)
            {
                ExceptionHandler.HandleAndReport(exc);
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException exc2)
            {
                ExceptionHandler.HandleAndReport(exc2);
            }
            catch (System.AccessViolationException exc3)
            {
                ExceptionHandler.HandleAndReport(exc3);
            }

            return ret;
        }

        /// <summary>
        /// Releases all outstanding references on COM object.
        /// </summary>
        /// <param name="item">The item.</param>
        public static void ReleaseAllOutstandingReferencesOnComObject(object item)
        {
            // Calls ComUtilities.ReleaseComObject until the count it returns drops to zero or
            // below; starting count at 1 forces at least one call. With three references
            // outstanding, the calls return 2, 1 and 0.
            if (item != null)
            {
                int count = 1;
                while (count > 0)
                {
                    count = ComUtilities.ReleaseComObject(item);
                }
            }
        }

        /// <summary>
        /// These overloads pass empty strings, which the full version treats as not set.
        /// </summary>
        public static void SendEmail(string emailAddress)
        {
            SendEmail(emailAddress, string.Empty, string.Empty);
        }

        public static void SendEmail(string emailAddress, string subject)
        {
            SendEmail(emailAddress, subject, string.Empty);
        }

        /// <summary>
        /// Creates a new mail item, fills only the non-empty fields and shows it without blocking,
        /// so sending is left to the user. The address is both added as a recipient and written to
        /// To.
        /// </summary>
        public static void SendEmail(string emailAddress, string subject, string body)
        {
            ApplicationContext context = MercedAddIn.Context;
            Microsoft.Office.Interop.Outlook.MailItem mailItem = context.GetApplication().CreateItem(OlItemType.olMailItem) as Microsoft.Office.Interop.Outlook.MailItem;

            if (!string.IsNullOrEmpty(emailAddress))
            {
                mailItem.Recipients.Add(emailAddress);
                mailItem.To = emailAddress;
            }

            if (!string.IsNullOrEmpty(subject))
            {
                mailItem.Subject = subject;
            }

            if (!string.IsNullOrEmpty(body))
            {
                mailItem.Body = body;
            }

            mailItem.Display(false);
            mailItem = null;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal; for example, it's
        /// becomes it''s. A null stays null and concatenates as an empty string.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// True when the default contacts folder holds any entry whose full name equals the
        /// person's name, or whose first, second or third email address equals the person's
        /// address. A null person throws.
        /// </summary>
        public static bool CanEditInContacts(PersonItem person)
        {
            bool appEditExists = false;

            string name = person.Name;
            string email = person.Address;

            RDOFolder contacts = RedemptionSession.GetDefaultFolder(rdoDefaultFolders.olFolderContacts);
            MAPITable t = (MAPITable)contacts.Items.MAPITable;
            // The WHERE clause ORs four conditions, so a match on the name alone or on any one
            // email slot is enough.
            string sql = "Select EntryID from Folder WHERE FullName = '" + EscapeSqlValue(name)
                                   + "' OR Email1Address = '" + EscapeSqlValue(email)
                                   + "' OR Email2Address = '" + EscapeSqlValue(email)
                                   + "' OR Email3Address = '" + EscapeSqlValue(email)
                                   + "' ";
            Recordset rs = t.ExecSQL(sql) as Recordset;
            if (!rs.EOF)
            {
                appEditExists = true;
            }
            return appEditExists;
        }

        /// <summary>
        /// Runs the same query as CanEditInContacts. With a non-empty name and a match, the first
        /// matching contact gets any non-empty company, email and phone and is shown; otherwise a
        /// new contact is created with those fields and shown. No Save is called here; the item is
        /// only displayed.
        /// </summary>
        public static void AddToContacts(PersonItem person)
        {
            string name = person.Name;
            string organisation = person.OrganizationName;
            string email = person.Address;
            string phoneNumber = person.PhoneNumber;

            RDOFolder contacts = RedemptionSession.GetDefaultFolder(rdoDefaultFolders.olFolderContacts);
            MAPITable t = (MAPITable)contacts.Items.MAPITable;
            string sql = "Select EntryID from Folder WHERE FullName = '" + EscapeSqlValue(name)
                                   + "' OR Email1Address = '" + EscapeSqlValue(email)
                                   + "' OR Email2Address = '" + EscapeSqlValue(email)
                                   + "' OR Email3Address = '" + EscapeSqlValue(email)
                                   + "' ";
            Recordset rs = t.ExecSQL(sql) as Recordset;
            // A match found only by email still updates the existing contact, while an empty name
            // always creates a new contact even when the email matches.
            if (!string.IsNullOrEmpty(name) && !rs.EOF)
            {
                rs.MoveFirst();
                // Only the first row is used when several contacts match.
                string EntryID = Convert.ToString(rs.Fields["EntryID"].Value);

                RDOContactItem contactItem = GetContactItemFromEntryId(EntryID);
                using (ComObjectScope objectScope = ComObjectScope.Create(contactItem))
                {
                    if (!string.IsNullOrEmpty(organisation))
                    {
                        contactItem.CompanyName = organisation;
                    }
                    if (!string.IsNullOrEmpty(email))
                    {
                        contactItem.Email1Address = email;
                    }
                    if (!string.IsNullOrEmpty(phoneNumber))
                    {
                        contactItem.BusinessTelephoneNumber = phoneNumber;
                    }

                    contactItem.Display(false, null);
                }
            }
            else
            {
                ApplicationContext context = MercedAddIn.Context;
                Microsoft.Office.Interop.Outlook.ContactItem contact = context.GetApplication().CreateItem(OlItemType.olContactItem) as Microsoft.Office.Interop.Outlook.ContactItem;
                if (!string.IsNullOrEmpty(name))
                {
                    contact.FullName = name;
                }
                if (!string.IsNullOrEmpty(organisation))
                {
                    contact.CompanyName = organisation;
                }
                if (!string.IsNullOrEmpty(email))
                {
                    contact.Email1Address = email;
                }
                if (!string.IsNullOrEmpty(phoneNumber))
                {
                    contact.BusinessTelephoneNumber = phoneNumber;
                }
                contact.Display(false);
                contact = null;
            }
        }

        /// <summary>
        /// Same as SendEmail but fills HTMLBody instead of Body.
        /// </summary>
        public static void SendHtmlEmail(string emailAddress, string subject, string htmlBody)
        {
            ApplicationContext context = MercedAddIn.Context;
            Microsoft.Office.Interop.Outlook.MailItem mailItem = context.GetApplication().CreateItem(OlItemType.olMailItem) as Microsoft.Office.Interop.Outlook.MailItem;

            if (!string.IsNullOrEmpty(emailAddress))
            {
                mailItem.Recipients.Add(emailAddress);
                mailItem.To = emailAddress;
            }

            if (!string.IsNullOrEmpty(subject))
            {
                mailItem.Subject = subject;
            }

            if (!string.IsNullOrEmpty(htmlBody))
            {
                mailItem.HTMLBody = htmlBody;
            }

            mailItem.Display(false);
            mailItem = null;
        }

        /// <summary>
        /// Lazy iterator: nothing is opened until enumeration starts, and the reopened item is
        /// released when enumeration ends or the enumerator is disposed. It reopens the
        /// appointment's entry ID through GetMailItemFromEntryId, so the class filter there applies
        /// before any attachment is yielded.
        /// </summary>
        public static IEnumerable<Item> GetAppointmentAttachments(RDOAppointmentItem appointmentItem)
        {
            RDOMail appointmentMail = GetMailItemFromEntryId(appointmentItem.EntryID);
            using (ComObjectScope mailScope = ComObjectScope.Create(appointmentMail))
            {
                if (appointmentMail != null)
                {
                    var attachments = appointmentMail.Attachments;
                    // Attachment collections are 1-based, so i runs from 1 to Count, and the same
                    // index is passed to AttachmentItem.Create; null results are skipped.
                    for (int i = 1; i <= attachments.Count; i++)
                    {
                        var attachment = attachments[i];
                        var attachmentItem = AttachmentItem.Create(attachment, appointmentItem.EntryID, string.Empty, i);
                        if (attachmentItem != null)
                        {
                            yield return attachmentItem;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Setting MeetingStatus to olMeeting turns the new appointment into a meeting request. The
        /// address is added as a required attendee, and the form is shown without blocking.
        /// </summary>
        public static void ScheduleMeeting(string emailAddress)
        {
            ApplicationContext context = MercedAddIn.Context;
            Microsoft.Office.Interop.Outlook.AppointmentItem appointMeetingItem = context.GetApplication().CreateItem(OlItemType.olAppointmentItem) as Microsoft.Office.Interop.Outlook.AppointmentItem;

            appointMeetingItem.MeetingStatus = OlMeetingStatus.olMeeting;

            Microsoft.Office.Interop.Outlook.Recipient recipient = appointMeetingItem.Recipients.Add(emailAddress);
            recipient.Type = (int)Microsoft.Office.Interop.Outlook.OlMeetingRecipientType.olRequired;

            appointMeetingItem.Display(false);
            appointMeetingItem = null;
        }

        /// <summary>
        /// Covers the next 24 hours from now rather than the calendar day: called at 15:00, it runs
        /// until 15:00 the next day.
        /// </summary>
        public static IEnumerable<INode> GetTodaysAppointmentsWithPerson(string emailAddress)
        {
            DateTime dateStart = DateTime.Now;
            DateTime dateEnd = dateStart.AddDays(1);

            return GetAppointmentsWithPerson(emailAddress, dateStart, dateEnd);
        }

        /// <summary>
        /// Covers the next seven days measured from now, not the calendar week.
        /// </summary>
        public static IEnumerable<INode> GetThisWeeksAppointmentsWithPerson(string emailAddress)
        {
            DateTime dateStart = DateTime.Now;
            DateTime dateEnd = dateStart.AddDays(7);

            return GetAppointmentsWithPerson(emailAddress, dateStart, dateEnd);
        }

        /// <summary>
        /// Opens the default calendar, asks it for activities in the range, and keeps those where
        /// the address is the sender or a recipient. Each item, the collection and the calendar are
        /// released by their scopes. On any exception the error is reported with the address and
        /// formatted dates, and the appointments gathered so far are returned, so a partial list is
        /// possible.
        /// </summary>
        public static IEnumerable<INode> GetAppointmentsWithPerson(string emailAddress, DateTime startDate, DateTime endDate)
        {
            // build the query string by specifying the date range needed
            string strStartDate = startDate.ToString(DATE_TIME_QUERY_FORMAT);
            string strEndDate = endDate.ToString(DATE_TIME_QUERY_FORMAT);
            
            List<INode> appointments = new List<INode>();

            try
            {
                using (ComObjectScope<RDOFolder> calendarScope = new ComObjectScope<RDOFolder>(RedemptionSession.GetDefaultFolder(rdoDefaultFolders.olFolderCalendar)))
                {
                    // The as-cast yields null when the folder is not an RDOFolder2, and the next
                    // call then throws into the catch below.
                    var calendar = calendarScope.Object as RDOFolder2;

                    RDOItems items = calendar.GetActivitiesForTimeRange(startDate, endDate, true);
                    LogUtilities.LogFormattedMethodInfo("All appointments count: {0}", items.Count);
                    TraceEx.WriteLine("All appointments count: {0}", items.Count);

                    using (ComObjectScope itemsScope = ComObjectScope.Create(items))
                    {
                        // The foreach casts every entry to RDOAppointmentItem, so an entry of
                        // another type throws InvalidCastException and ends the loop through the
                        // catch.
                        foreach (RDOAppointmentItem item in items)
                        {
                            using (ComObjectScope itemScope = ComObjectScope.Create(item))
                            {
                                TraceEx.WriteLine("Appointment found: Subject = '{0}', Participants = '{1}'", item.Subject, item.Recipients.Count);
                                LogUtilities.LogFormattedMethodInfo("Appointment found: Subject = '{0}', Participants = '{1}'", item.Subject, item.Recipients.Count);

                                if (IsParticipantInvited(item, emailAddress))
                                {
                                    AppointmentNode node = AppointmentNode.CreateFromAppointmentItem(item);
                                    appointments.Add(node);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Dictionary<string, string> extraCustomInfo = new Dictionary<string, string>();
                extraCustomInfo.Add("Email address", emailAddress);
                extraCustomInfo.Add("Start date", strStartDate);
                extraCustomInfo.Add("End date", strEndDate);

                ExceptionHandler.HandleAndReport(exc, extraCustomInfo);
            }

            return appointments;
        }

        /// <summary>
        /// Matches case-insensitively by lowering both sides. The sender is checked first and the
        /// recipients only if that fails, stopping at the first match. Entries without a valid SMTP
        /// address are skipped, and a null participantEmail throws once a comparison is reached.
        /// </summary>
        private static bool IsParticipantInvited(RDOAppointmentItem appointment, string participantEmail)
        {
            TraceEx.WriteLine("Checking whether participant is invited to appointment: Participant email = '{0}'", participantEmail);
            LogUtilities.LogFormattedMethodInfo("Checking whether participant is invited to appointment: Participant email = '{0}'", participantEmail);

            bool ret = false;

            // Check whether participant is the sender
            if (appointment.Sender != null &&
                appointment.Sender.IsValid() &&
                !string.IsNullOrEmpty(appointment.Sender.SMTPAddress))
            {
                TraceEx.WriteLine("Appointment sender found: Email = '{0}'", appointment.Sender.SMTPAddress.ToLower());
                LogUtilities.LogFormattedMethodInfo("Appointment sender found: Email = '{0}'", appointment.Sender.SMTPAddress.ToLower());

                if (appointment.Sender.SMTPAddress.ToLower() == participantEmail.ToLower())
                {
                    ret = true;
                }
            }

            // If the participant is not the sender, check whether participant is in the recepients list.
            if (!ret)
            {
                var recipients = appointment.Recipients;
                using (ComObjectScope recipientsScope = ComObjectScope.Create(recipients))
                {
                    foreach (RDORecipient recipient in recipients)
                    {
                        using(ComObjectScope recipientScope = ComObjectScope.Create(recipient))
                        {
                            if (recipient.AddressEntry != null &&
                                recipient.AddressEntry.IsValid() &&
                                !string.IsNullOrEmpty(recipient.AddressEntry.SMTPAddress))
                            {
                                TraceEx.WriteLine("Appointment recepient found: Email = '{0}'", recipient.AddressEntry.SMTPAddress.ToLower());
                                LogUtilities.LogFormattedMethodInfo("Appointment recepient found: Email = '{0}'", recipient.AddressEntry.SMTPAddress.ToLower());

                                if (recipient.AddressEntry.SMTPAddress.ToLower() == participantEmail.ToLower())
                                {
                                    ret = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Tries the item as an Outlook mail item and then as a post item, returning the first
        /// valid entry ID; any other item type, or an exception, gives an empty string.
        /// </summary>
        private static string GetEntryIdFromItem(object item)
        {
            string entryId = string.Empty;

            try
            {
                if (item != null)
                {
                    if (string.IsNullOrEmpty(entryId))
                    {
                        // If the item is an IMAP mail item.
                        var mailItem = item as Microsoft.Office.Interop.Outlook.MailItem;
                        if (mailItem != null && mailItem.IsValid())
                        {
                            entryId = mailItem.EntryID;
                        }
                    }

                    if (string.IsNullOrEmpty(entryId))
                    {
                        // If the item is a post item.
                        var mailItem = item as Microsoft.Office.Interop.Outlook.PostItem;
                        if (mailItem != null && mailItem.IsValid())
                        {
                            entryId = mailItem.EntryID;
                        }
                    }
                }
            }
            catch (Exception) { /* An unknown thropwn because of an invalid mail item */ }

            return entryId;
        }

        /// <summary>
        /// Selection is 1-based, so index 1 is the first selected item. With several items selected
        /// only that one is used, and an empty selection gives an empty string.
        /// </summary>
        public static string SelectedEntryId(Microsoft.Office.Interop.Outlook.Explorer explorer)
        {
            string entryId = string.Empty;

            try
            {
                if (explorer != null && explorer.Selection != null && explorer.Selection.Count > 0)
                {
                    entryId = GetEntryIdFromItem(explorer.Selection[1]);
                }
            }
            catch (Exception) { }

            return entryId;
        }

        /// <summary>
        /// Uses the inspector's current item; a null inspector or item, or any exception, gives an
        /// empty string.
        /// </summary>
        public static string SelectedEntryId(Microsoft.Office.Interop.Outlook.Inspector inspector)
        {
            string entryId = string.Empty;

            try
            {
                if (inspector != null && inspector.CurrentItem != null)
                {
                    entryId = GetEntryIdFromItem(inspector.CurrentItem);
                }
            }
            catch (Exception) { }

            return entryId;
        }

        /// <summary>
        /// Returns null when the explorer shows the outbox, so items there are never opened.
        /// Otherwise the first selected item is reopened through GetMailItemFromEntryId with its
        /// class filter, and an empty entry ID also gives null.
        /// </summary>
        public static RDOMail SelectedMailItem(this Microsoft.Office.Interop.Outlook.Explorer explorer)
        {
            RDOMail selectedMail = null;

            try
            {
                bool shouldIgnoreOutboxFolder = IsSelectionInOutboxFolder(explorer);
                if (!shouldIgnoreOutboxFolder)
                {
                    // Get the selected mail item from outlook.
                    string entryId = SelectedEntryId(explorer);
                    selectedMail = GetMailItemFromEntryId(entryId);
                }
            }
            catch (Exception) { }

            return selectedMail;
        }

        /// <summary>
        /// Same as the explorer overload but without the outbox check.
        /// </summary>
        public static RDOMail SelectedMailItem(Microsoft.Office.Interop.Outlook.Inspector inspector)
        {
            RDOMail mailItem = null;

            try
            {
                string entryId = SelectedEntryId(inspector);
                mailItem = GetMailItemFromEntryId(entryId);
            }
            catch (Exception) { }

            return mailItem;
        }

        /// <summary>
        /// Determines whether the message class is supported.
        /// </summary>
        /// <param name="messageClass">message class</param>
        /// <returns>Boolean determined</returns>
        public static bool IsSupportedMessageClass(string messageClass)
        {
            bool ret = IsSupportedMessageClass(messageClass, SupportedMessagesClasses);

            return ret;
        }

        /// <summary>
        /// Determines whether the message class is one of the supported message classes.
        /// </summary>
        /// <param name="messageClass">message class</param>
        /// <param name="supportedMessageClasses">Supported Message Classes</param>
        /// <returns>Boolean determined</returns>
        public static bool IsSupportedMessageClass(string messageClass, string[] supportedMessageClasses)
        {
            // A null list accepts every class. Otherwise the match is exact and case-sensitive, so
            // IPM.Note passes but IPM.Note.Custom and ipm.note do not, and a null messageClass
            // matches nothing.
            bool ret = true;

            if (supportedMessageClasses != null)
            {
                ret = false;

                foreach (var supportedMessageClass in supportedMessageClasses)
                {
                    if (supportedMessageClass.Equals(messageClass))
                    {
                        ret = true;
                        break;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Determines whether the message class starts with a supported folder message class.
        /// </summary>
        /// <param name="messageClass">message class</param>
        /// <returns>Boolean determined</returns>
        public static bool IsSupportedFolderMessageClass(string messageClass)
        {
            // Prefix match over SupportedFolderMessagesClasses, so IPM.Note.Custom passes through
            // IPM.Note; a null messageClass throws.
            bool ret = false;

            foreach (var supportedMessageClass in SupportedFolderMessagesClasses)
            {
                if (messageClass.StartsWith(supportedMessageClass))
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }
        #endregion Functionality

        #region Context Helpers
        /// <summary>
        /// Shortcut to the add-in's application context, read again on every access.
        /// </summary>
        private static ApplicationContext Context
        {
            get
            {
                return MercedAddIn.Context;
            }
        }
        #endregion Context Helpers

        #region helper methods
        /// <summary>
        /// Determines whether [is current user] [the specified person].
        /// </summary>
        /// <param name="person">The person.</param>
        /// <returns>
        /// 	<c>true</c> if [is current user] [the specified person]; otherwise, <c>false</c>.
        /// </returns>
        internal static bool IsCurrentUser(PersonItem person)
        {
            // True when both addresses are non-empty and equal under an ordinal, case-insensitive
            // comparison; a null or invalid current user gives false. CurrentUser is read several
            // times but is cached after the first non-null result.
            return person != null
                && CurrentUser != null && CurrentUser.IsValid()
                && !string.IsNullOrEmpty(person.Address)
                && !string.IsNullOrEmpty(CurrentUser.SMTPAddress)
                && person.Address.Equals(CurrentUser.SMTPAddress, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
    }
}
