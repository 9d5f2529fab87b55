/*
 * Keeps one wrapper object for each tracked Outlook explorer and inspector window, held in two
 * lists. Wrappers are added when the event dispatcher reports a window added, and removed and
 * disposed when it reports one closed. The constructor wraps the explorers that already exist
 * before it subscribes to the dispatcher, so explorers that are open at startup are tracked as
 * well. Inspectors are wrapped only for valid mail items that have an entry ID, and only while the
 * sidebar option is on and initialization is complete. The handler delegates are kept in fields so
 * that Dispose can unsubscribe exactly those instances before it disposes every wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Office.Interop.Outlook;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.OutlookShell;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Represents the main control interface for the add-in.
    /// </summary>
    public class UiManager : IDisposable
    {
        #region Data Members

        /// <summary>
        /// The application context instance.
        /// </summary>
        private ApplicationContext _context;

        /// <summary>
        /// The item menu factory.
        /// </summary>
        private ItemMenuFactory _menuFactory = new ItemMenuFactory();

        /// <summary>
        /// Holds a collection objects represents inspector UIs.
        /// </summary>
        private List<InspectorWrapper> _inspectorWrappers = new List<InspectorWrapper>();

        /// <summary>
        /// Holds a collection objects represents explorer UIs.
        /// </summary>
        private List<ExplorerWrapper> _explorerWrappers = new List<ExplorerWrapper>();

        /// <summary>
        /// Indicates whether this is the first explorer to be activated.
        /// </summary>
        private bool _firstActivation = true;

        /// <summary>
        /// Handler for inspector added events.
        /// </summary>
        private EventDispatcher.InspectorAddedHandler _inspectorAddedHandler = null;

        /// <summary>
        /// Handler for inspector closed events.
        /// </summary>
        private EventDispatcher.InspectorClosedHandler _inspectorClosedHandler = null;

        /// <summary>
        /// Handler for explorer added events.
        /// </summary>
        private EventDispatcher.ExplorerAddedHandler _explorerAddedHandler = null;

        /// <summary>
        /// Handler for explorer closed events.
        /// </summary>
        private EventDispatcher.ExplorerClosedHandler _explorerClosedHandler = null;

        #endregion

        #region Constructors / Destructors

        /// <summary>
        /// Initializes a new instance of the UiManager class.
        /// </summary>
        public UiManager(ApplicationContext context)
        {
            using (LogMethodInfoScope scope = LogMethodInfoScope.Create())
            {
                _context = context;

                // Initialize explorers
                foreach (Explorer explorer in Context.GetApplication().Explorers)
                {
                    // The added-handler is called directly for each existing explorer, so these
                    // get wrappers even though the dispatcher subscription is only made
                    // afterwards, in Initialize.
                    OnOutlookExplorerAdded(explorer);
                }

                // Subscribing comes after the explorer loop, so the lists are already filled when
                // dispatcher events start arriving.
                Initialize();
            }
        }

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the application context object.
		/// </summary>
		private ApplicationContext Context
		{
			get { return _context; }
        }

        /// <summary>
        /// Performs initialization steps.
        /// </summary>
        public void Initialize()
        {
            // Subscribe to events
            SubscribeToEvents();
        }

        /// <summary>
        /// Release all resources held by the object.
        /// </summary>
        public void Dispose()
        {
            // Events are unsubscribed first, so no handler adds to or removes from the lists while
            // they are being disposed and set to null.
            using (LogMethodInfoScope scope = LogMethodInfoScope.Create())
            {
                // Unsubscribe from events
                UnsubscribeFromEvents();

                // The null checks skip the disposal loop for a list that has already been cleared.
                if (_inspectorWrappers != null)
                {
                    _inspectorWrappers.ForEach(w => w.Dispose());
                    _inspectorWrappers = null;
                }

                if (_explorerWrappers != null)
                {
                    _explorerWrappers.ForEach(w => w.Dispose());
                    _explorerWrappers = null;
                }

                _menuFactory = null;
                _context = null;
            }        
        }

        /// <summary>
        /// Returns a value indicating whether the specified item is currently selected in the UI.
        /// </summary>
        public bool IsSelectedInUi(string entryId)
        {
            bool isSelected = false;

            // A null or empty entry ID returns false without scanning any explorer.
            if (String.IsNullOrEmpty(entryId) == false)
            {
                foreach (ExplorerWrapper explorerWrapper in ExplorerWrappers)
                {
                    // This is an ordinal string comparison against each explorer's current
                    // selection. For example, with two explorers where only the second has "X"
                    // selected, the method returns true on the second pass.
                    if (entryId == explorerWrapper.SelectionMonitor.SelectedItemEntryId)
                    {
                        isSelected = true;
                        break;
                    }
                }
            }

            return isSelected;
        }

        public ItemMenuFactory ItemMenuFactory
        {
            get { return _menuFactory; }
        }

        /// <summary>
        /// The live list is returned as IEnumerable, so callers see wrappers added or removed
        /// later, and they get null once Dispose has run.
        /// </summary>
        public IEnumerable<InspectorWrapper> InspectorWrappers
        {
            get { return _inspectorWrappers; }
        }

        private InspectorWrapper FindInspectorWrapper(Inspector inspector)
        {
            InspectorWrapper inspectorWrapper = null;

            // This is a linear search that compares references through the interop interface. It
            // returns null for an inspector that was never wrapped, such as one showing a non-mail
            // item.
            foreach (InspectorWrapper wrapper in _inspectorWrappers)
            {
                if (wrapper.Inspector == inspector)
                {
                    inspectorWrapper = wrapper;
                    break;
                }
            }

            return inspectorWrapper;
        }

        public IEnumerable<ExplorerWrapper> ExplorerWrappers
        {
            get { return _explorerWrappers; }
        }

        private ExplorerWrapper FindExplorerWrapper(Explorer explorer)
        {
            ExplorerWrapper explorerWrapper = null;

            foreach (ExplorerWrapper wrapper in _explorerWrappers)
            {
                if (wrapper.Explorer == explorer)
                {
                    explorerWrapper = wrapper;
                    break;
                }
            }

            return explorerWrapper;
        }

        #endregion

        #region Private Methods

        private void SubscribeToEvents()
        {
            // Subscribe to events
            _inspectorAddedHandler = GenericUtilities.EventHandler<Inspector>(OnOutlookInspectorAdded).Invoke;
            _inspectorClosedHandler = GenericUtilities.EventHandler<Inspector>(OnOutlookInspectorClosed).Invoke;

            _explorerAddedHandler = GenericUtilities.EventHandler<Explorer>(OnOutlookExplorerAdded).Invoke;
            _explorerClosedHandler = GenericUtilities.EventHandler<Explorer>(OnOutlookExplorerClosed).Invoke;

            Context.EventDispatcher.InspectorAdded += _inspectorAddedHandler;
            Context.EventDispatcher.InspectorClosed += _inspectorClosedHandler;

            Context.EventDispatcher.ExplorerAdded += _explorerAddedHandler;
            Context.EventDispatcher.ExplorerClosed += _explorerClosedHandler;
        }

        private void UnsubscribeFromEvents()
        {
            // Unsubscribe from events
            Context.EventDispatcher.InspectorAdded -= _inspectorAddedHandler;
            Context.EventDispatcher.InspectorClosed -= _inspectorClosedHandler;

            Context.EventDispatcher.ExplorerAdded -= _explorerAddedHandler;
            Context.EventDispatcher.ExplorerClosed -= _explorerClosedHandler;

            // Clear objects pointers
            _inspectorAddedHandler = null;
            // The fields are cleared after removal so the class no longer keeps the delegates that
            // were just removed.
            _inspectorClosedHandler = null;

            _explorerAddedHandler = null;
            _explorerClosedHandler = null;
        }

        private void OnOutlookInspectorAdded(Inspector inspector)
        {
            // Skip non-valid items
            MailItem mail = inspector.CurrentItem as MailItem;
            // The conditions short-circuit from left to right. A non-mail item gives null from the
            // "as" cast, and the remaining checks, including the options and initialization flags,
            // are then skipped. An inspector rejected here has no wrapper, so its later close
            // event finds nothing to remove.
            if (mail != null             
                && mail.IsValid()
                && String.IsNullOrEmpty(mail.EntryID) == false
                && Context.OptionsManager.EnableInspectorSidebar
                && Context.InitializationManager.InitializationComplete)
            {
                // The expand-on-open option is read once, when the wrapper is created, and passed
                // to it.
                InspectorWrapper inspectorWrapper = new InspectorWrapper(inspector,
                    Context, Context.OptionsManager.ExpandInspectorSidebarOnOpen);
                _inspectorWrappers.Add(inspectorWrapper);
            }
        }

        private void OnOutlookInspectorClosed(Inspector inspector)
        {
            InspectorWrapper inspectorWrapper = FindInspectorWrapper(inspector);
            if (inspectorWrapper != null)
            {
                // The wrapper is removed from the list before it is disposed, so
                // FindInspectorWrapper never returns a disposed wrapper.
                _inspectorWrappers.Remove(inspectorWrapper);

                inspectorWrapper.Dispose();
                inspectorWrapper = null;
                // A forced collection of all generations runs each time a tracked inspector
                // closes.
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            }
        }

        private void OnOutlookExplorerAdded(Explorer explorer)
        {
            ExplorerWrapper explorerWrapper = null;

            // The flag is cleared after the first explorer, but both branches build the wrapper
            // with the same arguments, so the flag does not change the result here.
            if (_firstActivation)
            {
                explorerWrapper = new ExplorerWrapper(explorer, Context);

                _firstActivation = false;
            }
            else
            {
                explorerWrapper = new ExplorerWrapper(explorer, Context);
            }

            // Every explorer gets a wrapper, with no filtering and no duplicate check, unlike
            // inspectors.
            _explorerWrappers.Add(explorerWrapper);
        }

        private void OnOutlookExplorerClosed(Explorer explorer)
        {
            // An explorer without a wrapper is ignored. Otherwise it is removed and then disposed,
            // and unlike the inspector path no forced collection follows.
            ExplorerWrapper wrapper = FindExplorerWrapper(explorer);
            if (wrapper != null)
            {
                _explorerWrappers.Remove(wrapper);

                wrapper.Dispose();
                wrapper = null;
            }
        }

        #endregion
    }
}
