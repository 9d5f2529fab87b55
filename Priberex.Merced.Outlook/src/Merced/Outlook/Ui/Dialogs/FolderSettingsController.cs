/*
 * Builds and maintains a checkbox tree of mail stores and their indexable folders, and turns the
 * user's check changes into folder indexing settings and notifications. The constructor queues
 * InitializeTreeView on ThreadPoolEx. That worker reads every store and folder into plain
 * FolderCache objects. It then builds tree nodes from those caches inside UiUtilities.Invoke and
 * counts the items of checked folders. Each NodeTag keeps its folder's cache and its checked state
 * at load, so later counts and saves can tell added folders from removed ones. AfterCheckHandler
 * cascades user checks to descendants, relabels the store's subtree and recounts in the
 * background. SaveSettings walks the tree, writes white/blacklist entries, and queues index or
 * unindex notifications for changed folders.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;
using Priberex.Reporting;
using Priberex.Threading;
using Redemption;
using Font=System.Drawing.Font;

namespace Priberex.Merced.Outlook.Ui.Dialogs
{
    /// <summary>
    /// This class manages the creation and updating of folder setting for a
    /// given TreeView control.
    /// </summary>
    internal class FolderSettingsController : IDisposable
    {
        /// <summary>
        /// Set once in the constructor from the dialog; all node building, counting and saving runs
        /// against this control's Nodes.
        /// </summary>
        private TreeView _folderTree;
        /// <summary>
        /// Set to true by every user-driven check change and never reset in this class, so once set
        /// it stays true for the dialog's life.
        /// </summary>
        private bool _reSyncIndex;
        /// <summary>
        /// Entry ids of folders that were unchecked at load and are checked at save;
        /// SaveFolderState fills this list and SaveSettings drains it into indexing notifications.
        /// </summary>
        private List<string> _foldersToIndex = new List<string>();
        /// <summary>
        /// Entry ids of folders that were checked at load and are unchecked at save; filled and
        /// drained the same way as _foldersToIndex.
        /// </summary>
        private List<string> _foldersToUnindex = new List<string>();
        /// <summary>
        /// Polled by the loops that walk stores, folders and nodes, so that a background walk stops
        /// early once the dialog is gone.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// Sum of ItemCount over folders checked when the tree was loaded; computed once by
        /// UpdateInitCount.
        /// </summary>
        private int _totalItemsInit;
        /// <summary>
        /// Items in folders checked now but not at load; rebuilt from zero on each recount.
        /// </summary>
        private int _totalItemsAdded;
        /// <summary>
        /// Items in folders unchecked now but checked at load; rebuilt from zero on each recount.
        /// </summary>
        private int _totalItemsRemoved;
        private SettingsDialog _settingsDialog;

        /// <summary>
        /// The dialog must already expose its FolderTree, because the tree reference is taken
        /// before the load is queued and the handlers are attached later on that same control.
        /// </summary>
        public FolderSettingsController(SettingsDialog settingsDialog)
        {
            FolderTree = settingsDialog.FolderTree;
            _settingsDialog = settingsDialog;
            // The store and folder walk runs off the calling thread, so the dialog can show before
            // the tree is filled; _settingsDialog.OnFolderTreeLoaded signals when it finishes.
            ThreadPoolEx.QueueItem(InitializeTreeView);
        }

        /// <summary>
        /// Implements <see cref="IDisposable"/> to prevent background thread from trying to update
        /// UI controls if the UI has gone away.
        /// </summary>
        public void Dispose()
        {
            // Only raises the flag; loops that are already running see it at their next iteration,
            // and any UI work already queued still runs.
            _isDisposed = true;
        }

        /// <summary>
        /// If true the user has changed folders selected for index and we
        /// need to resync.
        /// </summary>
        public bool ReSyncIndex
        {
            get { return _reSyncIndex; }
            set { _reSyncIndex = value; }
        }

        /// <summary>
        /// Reference to the tree view control we are managing.
        /// </summary>
        private TreeView FolderTree
        {
            get { return _folderTree; }
            set { _folderTree = value; }
        }

        /// <summary>
        /// Resolved through MercedAddIn.Context on every access, so the value depends on the
        /// context at the time of each call.
        /// </summary>
        private FolderSettingsManager FolderSettingsManager
        {
            get { return MercedAddIn.Context.FolderSettingsManager; }
        }

        private EventDispatcher EventDispatcher
        {
            get { return MercedAddIn.Context.EventDispatcher; }
        }

        /// <summary>
        /// Create the contents of the tree view. First we cache all known
        /// stores and their indexable folders. Then we populate the tree
        /// from that cache on the UI thread.
        /// 
        /// This thread should never call back into RDO objects for the UI thread.
        /// It should only populate simple data types that can be assigned to the UI
        /// or stored in the NodeTag.
        /// </summary>
        private void InitializeTreeView()
        {
            // Tree setup and handler wiring go through UiUtilities.Invoke, and happen before any
            // nodes are added, so nodes from the population steps are drawn by DrawNodeHandler and
            // guarded by AfterCheckHandler from the start.
            UiUtilities.Invoke(delegate {
                FolderTree.CheckBoxes = true;
                FolderTree.ShowLines = true;
                FolderTree.DrawMode = TreeViewDrawMode.OwnerDrawAll;
                FolderTree.DrawNode += new DrawTreeNodeEventHandler(
                    GenericUtilities.EventHandler<object, DrawTreeNodeEventArgs>(DrawNodeHandler).Invoke);
                FolderTree.AfterCheck += new TreeViewEventHandler(
                    GenericUtilities.EventHandler<object, TreeViewEventArgs>(AfterCheckHandler).Invoke);
            });
            // Holds one cache per usable store, in enumeration order; that order later fixes each
            // store node's index in the tree.
            List<FolderCache> storeCaches = new List<FolderCache>();
            foreach (RDOStore store in OutlookUtilities.RedemptionSession.Stores)
            {
                // When the dialog is disposed partway through, the stores read so far are still
                // turned into nodes below.
                if (_isDisposed) break;
                using (ComObjectScope scope = ComObjectScope.Create(store))
                {
                    // Public folder stores and stores of unknown kind are skipped, and so are
                    // invalid stores; none of them get a node.
                    if (!store.IsValid()) continue;
                    if (store.StoreKind == TxStoreKind.skPublicFolders ||
                        store.StoreKind == TxStoreKind.skUnknown) continue;

                    // A null result, from an invalid store or a failed read, adds no entry, so
                    // that store gets no node at all.
                    FolderCache storeCache = CreateFolderCacheForStore(store);
                    if (storeCache != null) storeCaches.Add(storeCache);
                }
            }
            // These three steps must run in this order: the nodes have to exist before their
            // checked items can be counted, and the dialog hears that loading is done only after
            // counting.
            InitializeTreeViewFromStoreCaches(storeCaches);
            UpdateInitCount();
            OnTreeInitialized();
        }

        /// <summary>
        /// Rebuilds nothing: store nodes are appended to whatever the tree already holds, while
        /// treeIndex counts from zero, so the two line up only when the tree starts empty.
        /// </summary>
        private void InitializeTreeViewFromStoreCaches(List<FolderCache> storeCaches)
        {
            UiUtilities.Invoke(delegate{
                FolderTree.BeginUpdate();
                try
                {
                    // Incremented for every cache, accessible or not, so it stays equal to the
                    // position of the store node that has just been appended.
                    int treeIndex = 0;
                    foreach (FolderCache storeCache in storeCaches)
                    {
                        if (storeCache.IsAccessible)
                        {
                            // An accessible store gets a store node plus its folder subtree; an
                            // inaccessible one gets a single node marked offline, with no
                            // children.
                            AddStoreAndFoldersToTree(storeCache.Name, treeIndex++, storeCache.FolderCaches);
                        }
                        else
                        {
                            AddUnavailableStoreToTree(storeCache.Name, treeIndex++);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception is logged and ends the loop, so stores after the failing one
                    // are left out, but the stores already added remain.
                    ex.ReportException(ReportingMode.LocalLog);
                }
                // Placed after the catch, so EndUpdate runs whether or not population failed and
                // the tree resumes painting.
                FolderTree.EndUpdate();
            });
        }

        /// <summary>
        /// Returns null for a null or invalid store, or when FromStore fails. If reading the
        /// subfolders throws, the exception is logged and the cache is returned with only the
        /// folders gathered before the failure.
        /// </summary>
        private FolderCache CreateFolderCacheForStore(RDOStore store)
        {
            FolderCache storeCache = null;
            try
            {
                if (store != null && store.IsValid())
                {
                    // FromStore records the store's name, entry id, accessibility and the count of
                    // the root folder's subfolders.
                    storeCache = FolderCache.FromStore(store);
                    if (storeCache != null)
                    {
                        RDOFolder rootFolder = store.IPMRootFolder;
                        // Walks down from the IPM root folder, so only folders under that root are
                        // gathered for the tree.
                        if (rootFolder.IsValid()) CreateFolderCachesForSubFolders(storeCache, rootFolder.Folders);
                    }
                }
            }
            catch(Exception ex)
            {
                ex.ReportException(ReportingMode.LocalLog);
            }
            return storeCache;
        }

        /// <summary>
        /// Depth-first copy of the folder hierarchy into nested FolderCache lists. A folder that
        /// cannot be indexed is dropped together with its whole subtree, because the walk does not
        /// descend into it.
        /// </summary>
        private void CreateFolderCachesForSubFolders(FolderCache parentFolderCache, RDOFolders subFolders)
        {
            foreach (RDOFolder folder in subFolders)
            {
                // Leaves the current level when the dialog is disposed; the outer levels then stop
                // at their own next check.
                if (_isDisposed) break;
                using (ComObjectScope scope = ComObjectScope.Create(folder))
                {
                    if (folder.IsValid() && FolderSettingsManager.CanFolderBeIndexable(folder))
                    {
                        var folderCache = FolderCache.FromFolder(folder);
                        // The current indexing setting becomes the node's initial checked state
                        // when the tree is built from this cache.
                        folderCache.IncludedInIndexing = FolderSettingsManager.IsFolderIndexable(folder);
                        parentFolderCache.FolderCaches.Add(folderCache);
                        CreateFolderCachesForSubFolders(folderCache, folder.Folders);
                    }
                }
            }
        }

        /// <summary>
        /// Only checked folder nodes count toward the total; store nodes are skipped because their
        /// NodeTag holds no FolderCache.
        /// </summary>
        private void UpdateInitCount()
        {
            _totalItemsInit = 0;
            bool isUpdate = false;
            CountItems(FolderTree.Nodes, isUpdate);
            UpdateLabelCounts();
        }

        private void OnTreeInitialized()
        {
            UiUtilities.Invoke(delegate {_settingsDialog.OnFolderTreeLoaded();}); 
        }

        /// <summary>
        /// Runs through ThreadPoolEx after each user check. It compares every folder's current
        /// checked state with its state at load; for example, checking a 120-item folder that was
        /// unchecked at load gives added = 120, and unchecking it again returns added to 0.
        /// </summary>
        private void UpdateItemsAddedAndRemovedCount()
        {
            _totalItemsAdded = 0;
            _totalItemsRemoved = 0;
            bool isUpdate = true;
            CountItems(FolderTree.Nodes, isUpdate);
            UpdateLabelCounts();
        }

        /// <summary>
        /// Recursive walk over the whole subtree. In update mode it adds to the added and removed
        /// totals; otherwise it adds to the initial total. Nodes without a FolderCache are not
        /// counted, but their children are still visited.
        /// </summary>
        private void CountItems(TreeNodeCollection nodes, bool isUpdate)
        {
            foreach (TreeNode node in nodes)
            {
                NodeTag nodeTag = node.Tag as NodeTag;
                if (nodeTag != null && nodeTag.FolderCache != null)
                {
                    var folderCache = nodeTag.FolderCache;
                    bool initialState = nodeTag.InitialStateSelected;
                    if (isUpdate)
                    {
                        // A node that is checked now and was checked at load, or unchecked now and
                        // unchecked at load, adds to neither total.
                        if (node.Checked && !initialState)
                            _totalItemsAdded = _totalItemsAdded + folderCache.ItemCount;
                        if (!node.Checked)
                            if (initialState)
                                _totalItemsRemoved = _totalItemsRemoved + folderCache.ItemCount;
                    }
                    else if (node.Checked)
                        _totalItemsInit = _totalItemsInit + folderCache.ItemCount;
                }
                // Descends whether or not this node was counted, which is how store nodes reach
                // the folders beneath them.
                if (node.Nodes.Count > 0)
                {
                    CountItems(node.Nodes, isUpdate);
                }
            }
        }

        /// <summary>
        /// The three totals are read when the delegate runs, not when this method is called.
        /// </summary>
        public void UpdateLabelCounts()
        {
            UiUtilities.Invoke(delegate { 
                _settingsDialog.UpdateLabels(_totalItemsInit, _totalItemsAdded, _totalItemsRemoved); });
        }

        /// <summary>
        /// Finds the index at which a folder name should be inserted so the
        /// nodes stay in alphabetical order.
        /// </summary>
        private int FindNextInsertIndex(TreeNodeCollection nodes, string newFolderName)
        {
            // Linear scan with String.Compare; it returns the position of the first node whose
            // text sorts at or after the new name. For example, with "Archive", "Inbox" and "Sent"
            // present, "Drafts" gets index 1. If every node sorts before the name, the result is
            // nodes.Count and the name goes at the end.
            int insertIndex = 0;
            foreach (TreeNode node in nodes)
            {
                // Compares against node.Text, which UpdateLabelForNode may already have changed to
                // include a "(x/y subfolders selected)" suffix.
                if (String.Compare(node.Text, newFolderName) >= 0) break;
                insertIndex++;
            }
            return insertIndex;
        }

        /// <summary>
        /// Overload of AddStoreAndFoldersToTree that takes a collection of RDOFolders.
        /// </summary>
        private void AddStoreAndFoldersToTree(string storeName, int treeIndex, RDOFolders folders)
        {
            // Store nodes start unchecked and online, and carry no FolderCache, so CountItems,
            // SaveFolderState and UpdateLabelForNode pass over them.
            bool isOffline = false;
            bool initialStateSelected = false;
            TreeNode storeNode = FolderTree.Nodes.Add(storeName);
            storeNode.Tag = new NodeTag(null, initialStateSelected, isOffline);
            // Reaches the new node by index rather than through storeNode, which relies on
            // treeIndex being the position the node was just added at.
            TreeNodeCollection childNodes = FolderTree.Nodes[treeIndex].Nodes;
            AddFoldersToTree(childNodes, folders);
        }

        /// <summary>
        /// Same as the RDOFolders overload, except that the children come from the cached hierarchy
        /// that InitializeTreeView built on the worker thread.
        /// </summary>
        private void AddStoreAndFoldersToTree(string storeName, int treeIndex, IEnumerable<FolderCache> folders)
        {
            bool isOffline = false;
            bool initialStateSelected = false;
            TreeNode storeNode = FolderTree.Nodes.Add(storeName);
            storeNode.Tag = new NodeTag(null, initialStateSelected, isOffline);
            TreeNodeCollection childNodes = FolderTree.Nodes[treeIndex].Nodes;
            AddFoldersToTree(childNodes, folders);
        }

        /// <summary>
        /// Marks the node offline so DrawNodeHandler draws it grey and italic; no children are
        /// added under it.
        /// </summary>
        private void AddUnavailableStoreToTree(string storeName, int treeIndex)
        {
            bool isOffline = true;
            bool initialStateSelected = false;
            // The store name is inserted into the OptionsStoreUnavailable resource format, so the
            // node text is the formatted string, not the bare store name.
            TreeNode storeNode = FolderTree.Nodes.Add(string.Format(Properties.Resources.OptionsStoreUnavailable,storeName));
            storeNode.Tag = new NodeTag(null, initialStateSelected, isOffline);
        }

        /// <summary>
        /// Drills into the folder hierarchy and populates the given nodes
        /// with the folder names found at that level.
        /// </summary>
        private void AddFoldersToTree(TreeNodeCollection nodes, RDOFolders folders)
        {

            // Reads live RDO folders and builds nodes straight from them, applying the same
            // indexable filter and initial checked state as CreateFolderCachesForSubFolders.
            foreach (RDOFolder folder in folders)
            {
                if (_isDisposed) return;
                using (ComObjectScope scope = ComObjectScope.Create(folder))
                {
                    if (!FolderSettingsManager.CanFolderBeIndexable(folder)) continue;
                    FolderCache folderCache = FolderCache.FromFolder(folder);
                    folderCache.IncludedInIndexing = FolderSettingsManager.IsFolderIndexable(folder);
                    string folderName = folderCache.Name;
                    // A folder with no name gets no node, and so do its subfolders.
                    if (String.IsNullOrEmpty(folderName)) continue;
                    Action updateLablesAction = null;
                    TreeNode newNode = nodes.Insert(FindNextInsertIndex(nodes, folderName), folderName);
                    newNode.Checked = folderCache.IncludedInIndexing;
                    // The checked value just set is stored as the node's initial state;
                    // SaveFolderState and CountItems later compare against it.
                    newNode.Tag = new NodeTag(folderCache, newNode.Checked);
                    // Children are added through a nested UiUtilities.Invoke, and afterwards the
                    // labels of the whole store subtree are refreshed, so each folder that has
                    // subfolders triggers a relabel of the entire store.
                    if (folder.Folders.Count > 0)
                    {
                        TreeNodeCollection childNodes = newNode.Nodes;
                        UiUtilities.Invoke(delegate { 
                            AddFoldersToTree(childNodes, folder.Folders); });
                        if (updateLablesAction == null)
                            updateLablesAction =
                                delegate{ UpdateLabelForNodeAndDescendants(GetTopLevelParentForNode(newNode)); };
                        UiUtilities.Invoke(updateLablesAction);
                    }
                }
            }
        }

        /// <summary>
        /// Recursive node building from FolderCache objects. Each folder is inserted in sorted
        /// position, checked according to its cached indexing state, and tagged with that state as
        /// its initial state.
        /// </summary>
        private void AddFoldersToTree(TreeNodeCollection nodes, IEnumerable<FolderCache> folders)
        {
            foreach (FolderCache folderCache in folders)
            {
                string folderName = folderCache.Name;
                if (String.IsNullOrEmpty(folderName)) continue;
                Action updateLablesAction = null;
                // Setting Checked here raises AfterCheck with TreeViewAction.Unknown, which
                // AfterCheckHandler ignores, so loading the tree does not mark the index for
                // resync.
                TreeNode newNode = nodes.Insert(FindNextInsertIndex(nodes, folderName), folderName);
                newNode.Checked = folderCache.IncludedInIndexing;
                newNode.Tag = new NodeTag(folderCache, newNode.Checked);
                if (folderCache.FolderCaches.Count > 0)
                {
                    TreeNodeCollection childNodes = newNode.Nodes;
                    // Children are built before the relabel below runs, so the subfolder counts
                    // include this folder's whole subtree.
                    UiUtilities.Invoke(delegate {
                        AddFoldersToTree(childNodes, folderCache.FolderCaches); });
                    if (updateLablesAction == null)
                        updateLablesAction =
                            delegate { UpdateLabelForNodeAndDescendants(GetTopLevelParentForNode(newNode)); };
                    // Relabels from the store node down. Because this runs for every folder that
                    // has children, the labels are complete once the outermost call returns.
                    UiUtilities.Invoke(updateLablesAction);
                }
            }
        }

        /// <summary>
        /// Only store nodes are drawn by hand; folder nodes fall back to default drawing, which
        /// keeps their checkboxes.
        /// </summary>
        private void DrawNodeHandler(object sender, DrawTreeNodeEventArgs e)
        {
            // Store nodes have no parent, so this branch draws every store node, including offline
            // ones.
            if (IsTopLevelNode(e.Node))
            {
                Color bgColor;
                Color textColor;
                if ((e.State & TreeNodeStates.Selected) == TreeNodeStates.Selected)
                {
                    bgColor = SystemColors.Highlight;
                    textColor = SystemColors.HighlightText;
                }
                else
                {
                    bgColor = Color.White;
                    textColor = Color.Black;
                }
                int verticalPad = 3;
                // The mailbox icon sits just left of the node text, and the plus/minus glyph sits
                // left of that icon, moved down by verticalPad pixels.
                Point iconPoint = new Point(e.Node.Bounds.X - Properties.Resources.FolderBrowserMailbox.Width,
                                            e.Node.Bounds.Y);
                e.Graphics.DrawImage(Properties.Resources.FolderBrowserMailbox, iconPoint);
                NodeTag storeNodeTag = e.Node.Tag as NodeTag;
                Font treeFont = FolderTree.Font;
                // An offline store is always drawn with the minus glyph, in grey italic on white,
                // even when selected and whatever its expanded state.
                if (storeNodeTag != null && storeNodeTag.IsOffline)
                {
                    bgColor = Color.White;
                    textColor = Color.Gray;
                    treeFont = new Font(FolderTree.Font, FontStyle.Italic);
                    iconPoint = new Point(e.Node.Bounds.X - Properties.Resources.FolderBrowserMailbox.Width -
                                          Properties.Resources.FolderBrowserMinus.Width, e.Node.Bounds.Y + verticalPad);
                    e.Graphics.DrawImage(Properties.Resources.FolderBrowserMinus, iconPoint);
                }
                else if (e.Node.IsExpanded)
                {
                    iconPoint = new Point(e.Node.Bounds.X - Properties.Resources.FolderBrowserMailbox.Width -
                                          Properties.Resources.FolderBrowserMinus.Width, e.Node.Bounds.Y + verticalPad);
                    e.Graphics.DrawImage(Properties.Resources.FolderBrowserMinus, iconPoint);
                }
                else
                {
                    iconPoint = new Point(e.Node.Bounds.X - Properties.Resources.FolderBrowserMailbox.Width -
                                          Properties.Resources.FolderBrowserPlus.Width, e.Node.Bounds.Y + verticalPad);
                    e.Graphics.DrawImage(Properties.Resources.FolderBrowserPlus, iconPoint);
                }
                TextRenderer.DrawText(e.Graphics, 
                    String.Empty, treeFont, e.Node.Bounds, textColor, bgColor);
                TextRenderer.DrawText(e.Graphics,
                    e.Node.Text, treeFont, e.Node.Bounds, textColor, bgColor);
                // Turning off default drawing keeps the control from drawing over these icons and
                // this text.
                e.DrawDefault = false;
            } 
            else
            {
                e.DrawDefault = true;
            }
        }

        /// <summary>
        /// When the user checks or unchecks a node all of its descendants
        /// are checked or unchecked to match. The labels of the node's tree
        /// are refreshed and the item counts are recalculated.
        /// </summary>
        private void AfterCheckHandler(object sender, TreeViewEventArgs e)
        {
            // Programmatic changes to Checked, from loading or from UpdateDescendantNodesChecked,
            // arrive with TreeViewAction.Unknown. Returning here keeps the cascade from firing the
            // handler again for every descendant and keeps loading from setting ReSyncIndex.
            if (e.Action == TreeViewAction.Unknown) return;
            if (e.Node == null) return;
            TreeNode node = e.Node;
            NodeTag nodeTag = node.Tag as NodeTag;
            // Only folder nodes cascade their state down; checking a store node changes just that
            // node, though the relabel, resync flag and recount below still happen.
            if (nodeTag != null && nodeTag.FolderCache != null)
            {
                FolderCache folderCache = nodeTag.FolderCache;
                bool initialState = nodeTag.InitialStateSelected;
                if (folderCache != null)
                {
                    if (node.Checked)
                    {
                        UpdateDescendantNodesChecked(node.Nodes, node.Checked);
                    }
                    else
                    {
                        UpdateDescendantNodesChecked(node.Nodes, node.Checked);
                    }
                }
            }
            // Labels are refreshed from the store node down, because any ancestor's "x/y selected"
            // count can change when one folder's state changes.
            UpdateLabelForNodeAndDescendants(GetTopLevelParentForNode(node));
            ReSyncIndex = true;
            // The added and removed totals are recomputed after each user check, off the UI
            // thread, and reach the dialog through UpdateLabelCounts.
            ThreadPoolEx.QueueItem(UpdateItemsAddedAndRemovedCount);

        }

        /// <summary>
        /// Iterates over the tree examining nodes checkbox state and
        /// updates the white/blacklist settings for each folder.
        /// 
        /// Notifies the event dispatcher to index/unindex each folder for
        /// which the user has changed the indexing setting.
        /// </summary>
        public void SaveSettings()
        {
            // Store nodes with no children, such as offline stores, are skipped entirely.
            foreach (TreeNode rootNode in FolderTree.Nodes)
            {
                if (rootNode.Nodes.Count > 0)
                {
                    SaveFolderState(rootNode.Nodes);
                    if (MercedAddIn.Context != null && EventDispatcher != null)
                    {
                        if (_foldersToIndex.Count > 0)
                        {
                            // Each notification is queued as its own ThreadPoolEx item, so their
                            // relative order is not guaranteed by this loop.
                            _foldersToIndex.ForEach(delegate(string entryId)
                            {
                                ThreadPoolEx.QueueItem(delegate
                                {
                                    EventDispatcher.NotifyFolderSelectedForIndexing(entryId);
                                });
                            });
                            // Both lists are cleared once their notifications are queued, so each
                            // folder change is sent only once for this store.
                            _foldersToIndex.Clear();
                        }
                        if (_foldersToUnindex.Count > 0)
                        {
                            _foldersToUnindex.ForEach(delegate(string entryId)
                            {
                                ThreadPoolEx.QueueItem(delegate
                                {
                                    EventDispatcher.NotifyFolderUnselectedForIndexing(entryId);
                                });
                            });
                            _foldersToUnindex.Clear();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drill into a node state tracking each node's checked state and processing changed nodes
        /// </summary>
        /// <param name="nodes">The selected node to start from.</param>
        public void SaveFolderState(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (_isDisposed) return;
                NodeTag nodeTag = node.Tag as NodeTag;
                if (nodeTag != null && nodeTag.FolderCache != null)
                {
                    FolderCache folderCache = nodeTag.FolderCache;
                    // The indexing rules are applied to every folder node on each save, whether or
                    // not its state changed. Only the notification lists depend on the state at
                    // load.
                    if (node.Checked)
                    {
                        FolderSettingsManager.RemoveFolderFromBlackList(folderCache.EntryId, folderCache.Name);
                        // A folder checked under a parent that can be indexed needs only its
                        // blacklist entry removed; otherwise it is also added to the whitelist.
                        if (!FolderSettingsManager.SuperFolderCanBeIndexed(folderCache.EntryId))
                        {
                            FolderSettingsManager.SaveFolderToWhiteList(folderCache.EntryId, folderCache.Name);
                        }
                        // A folder that was already checked at load is not added to the index list
                        // again.
                        if (!nodeTag.InitialStateSelected)
                        {
                            _foldersToIndex.Add(folderCache.EntryId);
                        }
                    }
                    else
                    {
                        FolderSettingsManager.RemoveFolderFromWhiteList(folderCache.EntryId, folderCache.Name);
                        // An explicit blacklist entry is written only when the folder would
                        // otherwise be included, by its parent or by the default include list;
                        // otherwise removing the whitelist entry is enough.
                        if (FolderSettingsManager.SuperFolderCanBeIndexed(folderCache.EntryId) ||
                            FolderSettingsManager.IsFolderOnIncludeByDeafultList(folderCache.EntryId))
                        {
                            FolderSettingsManager.SaveFolderToBlackList(folderCache.EntryId, folderCache.Name);
                        }
                        // Only a folder that was checked at load is queued for unindexing; one
                        // that was never selected is not.
                        if (nodeTag.InitialStateSelected)
                        {
                            _foldersToUnindex.Add(folderCache.EntryId);
                        }
                    }
                }
                // Saving continues into the children in every case, so each descendant's own
                // checked state is written as well.
                if (node.Nodes.Count > 0)
                {
                    SaveFolderState(node.Nodes);
                }
            }
        }

        /// <summary>
        /// A node with no parent is a root node; in this tree the root nodes are the store nodes.
        /// </summary>
        private bool IsTopLevelNode(TreeNode node)
        {
            return (node.Parent == null);
        }

        /// <summary>
        /// Climbs parent links to the store node; a node that is already top level is returned as
        /// it is.
        /// </summary>
        private TreeNode GetTopLevelParentForNode(TreeNode node)
        {
            while (!IsTopLevelNode(node))
            {
                node = node.Parent;
            }
            return node;
        }

        /// <summary>
        /// Sets the whole subtree, at every depth, to the same state. Each assignment raises
        /// AfterCheck with Action Unknown, which AfterCheckHandler ignores.
        /// </summary>
        private void UpdateDescendantNodesChecked(TreeNodeCollection nodes, bool isChecked)
        {
            foreach (TreeNode childNode in nodes)
            {
                childNode.Checked = isChecked;
                UpdateDescendantNodesChecked(childNode.Nodes, isChecked);
            }
        }

        /// <summary>
        /// Only children that themselves have children are visited, so leaf folders keep their
        /// plain names and never get a "0/0" suffix.
        /// </summary>
        private void UpdateLabelForNodeAndDescendants(TreeNode node)
        {
            UpdateLabelForNode(node);
            foreach (TreeNode childNode in node.Nodes)
            {
                if (childNode.Nodes.Count > 0)
                {
                    UpdateLabelForNodeAndDescendants(childNode);
                }
            }
        }

        /// <summary>
        /// The store node is skipped, and so is any node without a FolderCache; neither text is
        /// changed here.
        /// </summary>
        private void UpdateLabelForNode(TreeNode node)
        {
            if (!IsTopLevelNode(node))
            {
                int checkedCount = GetSubFoldersCheckedCount(node);
                int total = GetSubFoldersCount(node);
                NodeTag nodeTag = node.Tag as NodeTag;
                if (nodeTag != null && nodeTag.FolderCache != null)
                {
                    string folderName = nodeTag.FolderCache.Name;
                    // Built from FolderCache.Name rather than node.Text, so the suffix is replaced
                    // each time, not repeated. For example, Inbox with children A (checked) and B
                    // (unchecked), where B has a checked child C, becomes "Inbox (2/3 subfolders
                    // selected)".
                    node.Text = (String.Format("{0} ({1}/{2} subfolders selected)", folderName, checkedCount, total));
                }
            }
        }

        /// <summary>
        /// Counts checked direct and indirect descendents
        /// </summary>
        /// <param name="node"></param>
        private int GetSubFoldersCheckedCount(TreeNode node)
        {
            // Counts every checked node at any depth below the node, but not the node itself.
            int count = 0;
            foreach (TreeNode childNode in node.Nodes)
            {
                if (childNode.Checked) count++;
                count = count + GetSubFoldersCheckedCount(childNode);
            }
            return count;
        }

        /// <summary>
        /// Counts direct and indirect descendents
        /// </summary>
        /// <param name="node"></param>
        private int GetSubFoldersCount(TreeNode node)
        {
            // Counts every node at any depth below the node, but not the node itself; a leaf gives
            // 0.
            int count = 0;
            foreach (TreeNode childNode in node.Nodes)
            {
                count++;
                count = count + GetSubFoldersCount(childNode);
            }
            return count;
        }

        /// <summary>
        /// Plain snapshot of a store or folder built on the worker thread, so that node tags and
        /// counts use copied values. Name and EntryId start as empty strings, and IsAccessible
        /// starts true.
        /// </summary>
        private class FolderCache
        {
            private string _name = string.Empty;
            private string _entryId = string.Empty;
            private int _itemCount;
            private bool _includedInIndexing;
            private bool _isAccessible = true;
            /// <summary>
            /// Child caches in the order the folders were enumerated; AddFoldersToTree sorts them
            /// by name when it inserts the nodes.
            /// </summary>
            private List<FolderCache> _folderCaches = new List<FolderCache>();

            /// <summary>
            /// Returns null if reading the name, entry id or item count throws; the exception is
            /// logged locally.
            /// </summary>
            public static FolderCache FromFolder(RDOFolder folder)
            {
                FolderCache folderCache = null;
                try
                {
                    folderCache = new FolderCache
                                      {
                                          Name = folder.Name,
                                          EntryId = folder.EntryID,
                                          ItemCount = folder.Items.Count,
                                          IsAccessible = true
                                      };
                }
                catch(Exception ex)
                {
                    ex.ReportException(ReportingMode.LocalLog);
                }
                return folderCache;
            }

            public static FolderCache FromStore(RDOStore store)
            {
                FolderCache folderCache = null;
                try
                {
                    RDOFolder rootFolder = store.IPMRootFolder;
                    // For a store, ItemCount holds the number of subfolders under the IPM root
                    // folder, not a count of items. IsAccessible comes from the store, and the
                    // tree uses it to pick between a normal node and an offline node.
                    folderCache = new FolderCache
                                      {
                                          Name = store.Name,
                                          EntryId = store.EntryID,
                                          ItemCount = rootFolder.Folders.Count,
                                          IsAccessible = store.IsAccessible()
                                      };
                }
                catch(Exception ex)
                {
                    ex.ReportException(ReportingMode.LocalLog);
                }
                return folderCache;
            }

            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            public string EntryId
            {
                get { return _entryId; }
                set { _entryId = value; }
            }

            public int ItemCount
            {
                get { return _itemCount; }
                set { _itemCount = value; }
            }

            public bool IncludedInIndexing
            {
                get { return _includedInIndexing; }
                set { _includedInIndexing = value; }
            }

            public bool IsAccessible
            {
                get { return _isAccessible; }
                set { _isAccessible = value; }
            }

            public List<FolderCache> FolderCaches
            {
                get { return _folderCaches; }
            }
        }

        /// <summary>
        /// Attached as Tag to every node. Store nodes carry a null FolderCache; folder nodes carry
        /// their cache and the checked state they had when the node was created.
        /// </summary>
        private class NodeTag
        {
            private FolderCache _folderCache;
            private bool _initialStateSelected;
            private bool _isOffline;

            /// <summary>
            /// Used for folder nodes; IsOffline stays false.
            /// </summary>
            public NodeTag(FolderCache folderCache, bool initialStateSelected)
            {
                _folderCache = folderCache;
                _initialStateSelected = initialStateSelected;
            }

            public NodeTag(FolderCache folderCache, bool initialStateSelected, bool isOffline)
            {
                _folderCache = folderCache;
                _initialStateSelected = initialStateSelected;
                _isOffline = isOffline;
            }

            public FolderCache FolderCache
            {
                get { return _folderCache; }
            }

            public bool InitialStateSelected
            {
                get { return _initialStateSelected; }
            }

            public bool IsOffline
            {
                get { return _isOffline; }
            }
        }
    }
}
