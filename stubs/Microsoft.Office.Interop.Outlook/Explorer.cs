// Stand-in for Microsoft.Office.Interop.Outlook: explorers (folder windows) and inspectors (item
// windows), their collections and events, and an explorer's selection. The host program draws the
// windows and drives these objects (CurrentFolder, AddToSelection, Activate, Close), which raise
// the events an add-in listens to.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Outlook
{
    public class Explorers : ExplorersEvents_Event, IEnumerable
    {
        private readonly ApplicationClass _application;
        private readonly List<Explorer> _explorers = new List<Explorer>();

        internal Explorers(ApplicationClass application)
        {
            _application = application;
        }

        public event ExplorersEvents_NewExplorerEventHandler NewExplorer;

        public int Count => _explorers.Count;

        public Explorer this[object Index] => _explorers[System.Convert.ToInt32(Index) - 1];

        internal Explorer Active { get; set; }

        /// <summary>
        /// Opens a new explorer on the folder and raises NewExplorer.
        /// </summary>
        public Explorer Add(object Folder, object DisplayMode = null)
        {
            // DisplayMode is ignored here, whereas Outlook reads it as the OlFolderDisplayMode of
            // the new window.
            var explorer = new Explorer(_application, (MAPIFolder)Folder);
            _explorers.Add(explorer);
            if (Active == null)
                Active = explorer;
            NewExplorer?.Invoke(explorer);
            return explorer;
        }

        internal void Remove(Explorer explorer)
        {
            _explorers.Remove(explorer);
            if (Active == explorer)
                Active = _explorers.FirstOrDefault();
        }

        public IEnumerator GetEnumerator() => _explorers.ToArray().GetEnumerator();
    }

    public class Explorer : ExplorerEvents_Event
    {
        private readonly ApplicationClass _application;
        private readonly List<object> _selection = new List<object>();
        private MAPIFolder _currentFolder;
        private ExplorerEvents_ActivateEventHandler _activate;
        private ExplorerEvents_CloseEventHandler _close;
        private ExplorerEvents_FolderSwitchEventHandler _folderSwitch;
        private ExplorerEvents_SelectionChangeEventHandler _selectionChange;

        internal Explorer(ApplicationClass application, MAPIFolder folder)
        {
            _application = application;
            _currentFolder = folder;
            CommandBars = new CommandBars();
        }

        event ExplorerEvents_ActivateEventHandler ExplorerEvents_Event.Activate { add => _activate += value; remove => _activate -= value; }
        event ExplorerEvents_CloseEventHandler ExplorerEvents_Event.Close { add => _close += value; remove => _close -= value; }
        event ExplorerEvents_FolderSwitchEventHandler ExplorerEvents_Event.FolderSwitch { add => _folderSwitch += value; remove => _folderSwitch -= value; }
        event ExplorerEvents_SelectionChangeEventHandler ExplorerEvents_Event.SelectionChange { add => _selectionChange += value; remove => _selectionChange -= value; }

        public _Application Application => _application;

        public CommandBars CommandBars { get; private set; }

        public string Caption => (_currentFolder != null ? _currentFolder.Name + " - " : string.Empty) + "Microsoft Outlook";

        /// <summary>
        /// Setting it shows another folder: FolderSwitch, then SelectionChange as the selection
        /// empties.
        /// </summary>
        public MAPIFolder CurrentFolder
        {
            get => _currentFolder;
            set
            {
                _currentFolder = value;
                _folderSwitch?.Invoke();
                ClearSelection();
            }
        }

        public Selection Selection => new Selection(_selection.ToArray());

        public void ClearSelection()
        {
            _selection.Clear();
            _selectionChange?.Invoke();
        }

        public void AddToSelection(object Item)
        {
            _selection.Add(Item);
            _selectionChange?.Invoke();
        }

        /// <summary>
        /// This only marks the explorer active and raises Activate; unlike Outlook, it does not
        /// bring a window to the front, since ExplorerForm calls it after its own activation.
        /// </summary>
        public void Activate()
        {
            _application.Explorers.Active = this;
            _activate?.Invoke();
        }

        public void Close()
        {
            _close?.Invoke();
            _application.Explorers.Remove(this);
        }
    }

    /// <summary>
    /// The items selected in an explorer; indexes are 1-based.
    /// </summary>
    public class Selection : IEnumerable
    {
        private readonly object[] _items;

        internal Selection(object[] items)
        {
            _items = items;
        }

        public int Count => _items.Length;

        public object this[object Index] => _items[System.Convert.ToInt32(Index) - 1];

        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class Inspectors : InspectorsEvents_Event, IEnumerable
    {
        private readonly ApplicationClass _application;
        private readonly List<Inspector> _inspectors = new List<Inspector>();

        internal Inspectors(ApplicationClass application)
        {
            _application = application;
        }

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        public int Count => _inspectors.Count;

        public Inspector this[object Index] => _inspectors[System.Convert.ToInt32(Index) - 1];

        /// <summary>
        /// Opens an inspector on the item and raises NewInspector.
        /// </summary>
        public Inspector Add(object Item)
        {
            var inspector = new Inspector(this, Item);
            _inspectors.Add(inspector);
            NewInspector?.Invoke(inspector);
            return inspector;
        }

        internal void Remove(Inspector inspector)
        {
            _inspectors.Remove(inspector);
        }

        public IEnumerator GetEnumerator() => _inspectors.ToArray().GetEnumerator();
    }

    public class Inspector : InspectorEvents_Event
    {
        private readonly Inspectors _inspectors;
        private InspectorEvents_ActivateEventHandler _activate;
        private InspectorEvents_CloseEventHandler _close;

        internal Inspector(Inspectors inspectors, object item)
        {
            _inspectors = inspectors;
            CurrentItem = item;
        }

        event InspectorEvents_ActivateEventHandler InspectorEvents_Event.Activate { add => _activate += value; remove => _activate -= value; }
        event InspectorEvents_CloseEventHandler InspectorEvents_Event.Close { add => _close += value; remove => _close -= value; }

        public object CurrentItem { get; private set; }

        public string Caption
        {
            get
            {
                var item = CurrentItem as OutlookItem;
                string subject = item != null ? item.Data.Subject : string.Empty;
                return (string.IsNullOrEmpty(subject) ? "Untitled" : subject) + " - " + (item != null ? item.Kind : "Item");
            }
        }

        public void Activate()
        {
            _activate?.Invoke();
        }

        /// <summary>
        /// SaveMode is ignored here, so the item is neither saved nor discarded; in Outlook the
        /// argument is required, and its OlInspectorClose value chooses whether to save, discard or
        /// prompt.
        /// </summary>
        public void Close(object SaveMode = null)
        {
            _close?.Invoke();
            _inspectors.Remove(this);
        }
    }
}
