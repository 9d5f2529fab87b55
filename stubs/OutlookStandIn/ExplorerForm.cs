// Part of the program that plays Outlook: the explorer window. Folders on the left, the chosen
// folder's items and a reading pane in the middle, the add-in's task panes on the right, its
// CommandBars menus and ribbon buttons on top. Choosing a folder or an item drives the Explorer
// object (FolderSwitch, SelectionChange), opening an item displays it (NewInspector), activating
// and closing the window raise Activate and Close; closing first closes the item windows, and
// then shuts the add-in down.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using OutlookMailbox;

namespace OutlookStandIn
{
    public class ExplorerForm : Form, ITaskPaneWindow
    {
        private readonly ApplicationClass _application;
        private readonly Explorer _explorer;
        private bool _activated;
        private readonly AddInHost _host;
        private readonly MenuStrip _menu = new MenuStrip();
        private readonly TreeView _folders = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
        private readonly ListView _items = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
        private readonly TextBox _reading = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
        private readonly ToolStripStatusLabel _status = new ToolStripStatusLabel();
        private readonly SplitContainer _content = new SplitContainer { Dock = DockStyle.Fill };
        private readonly SplitContainer _itemsAndReading = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
        private bool _menuRebuildPending;

        public ExplorerForm(ApplicationClass application, Explorer explorer, AddInHost host)
        {
            _application = application;
            _explorer = explorer;
            _host = host;
            Text = explorer.Caption;
            Size = new Size(1280, 800);
            TaskPaneArea = new Panel { Dock = DockStyle.Fill };

            _content.Panel1.Controls.Add(_folders);
            _content.Panel2.Controls.Add(_itemsAndReading);
            _itemsAndReading.Panel1.Controls.Add(_items);
            _itemsAndReading.Panel2.Controls.Add(_reading);
            TaskPaneArea.Controls.Add(_content);
            foreach (var column in new[] { "From", "Subject", "Date", "Details" })
                _items.Columns.Add(column, column == "Subject" ? 320 : 160);

            var statusStrip = new StatusStrip();
            statusStrip.Items.Add(_status);
            Controls.Add(TaskPaneArea);
            Controls.Add(statusStrip);
            Controls.Add(_menu);
            MainMenuStrip = _menu;

            _folders.AfterSelect += (sender, e) =>
            {
                if (e.Node.Tag != CurrentFolder)
                    _explorer.CurrentFolder = _application.Session.GetFolderFromID(((MailFolder)e.Node.Tag).EntryID);
            };
            _items.SelectedIndexChanged += (sender, e) => OnItemSelected();
            _items.ItemActivate += (sender, e) => OutlookItem.Wrap(_application, (MailboxItem)_items.SelectedItems[0].Tag).Display(false);
            ((ExplorerEvents_Event)_explorer).FolderSwitch += OnFolderSwitch;
            _explorer.CommandBars.OnUpdate += RebuildMenus;
            foreach (var folder in _application.Mailbox.AllFolders)
                WatchFolder(folder);

            CreateHandle();
            RebuildMenus();
            FillFolders();
            OnFolderSwitch();
        }

        public Control TaskPaneArea { get; private set; }

        /// <summary>
        /// Puts the ribbon below the menus.
        /// </summary>
        public void ShowRibbon(RibbonBar ribbon)
        {
            Controls.Add(ribbon);
            // Docking goes from the last control inward: menus at the top, the ribbon below them.
            ribbon.BringToFront();
            TaskPaneArea.BringToFront();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _content.SplitterDistance = 220;
            _itemsAndReading.SplitterDistance = 320;
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            _activated = true;
            _explorer.Activate();
        }

        /// <summary>
        /// Without a window manager (Xvfb) a window is never activated; showing it counts then.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (!_activated)
                _explorer.Activate();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // As Outlook's Exit: the item windows close first (each raising its Inspector's Close).
            foreach (var itemWindow in OwnedForms)
                itemWindow.Close();
            _explorer.Close();
            // The add-in is shut down whenever this window closes, even if other explorers are
            // still open; Outlook keeps running, with the add-in loaded, while any explorer
            // remains.
            _host.Shutdown();
        }

        private void WatchFolder(MailFolder folder)
        {
            Action<MailboxItem> itemChanged = item => BeginInvoke((Action)(() => { if (CurrentFolder == folder) FillItems(); }));
            folder.ItemAdd += itemChanged;
            folder.ItemChange += itemChanged;
            folder.ItemRemove += itemChanged;
            folder.FolderAdd += added =>
            {
                WatchFolder(added);
                BeginInvoke((Action)FillFolders);
            };
        }

        private MailFolder CurrentFolder => _explorer.CurrentFolder != null ? (MailFolder)_explorer.CurrentFolder.MAPIOBJECT : null;

        private void FillFolders()
        {
            _folders.BeginUpdate();
            _folders.Nodes.Clear();
            foreach (var store in _application.Mailbox.Stores)
            {
                var storeNode = _folders.Nodes.Add(store.Name);
                storeNode.Tag = store.RootFolder;
                AddFolderNodes(storeNode, store.RootFolder);
                storeNode.Expand();
            }
            _folders.EndUpdate();
        }

        private void AddFolderNodes(TreeNode parent, MailFolder folder)
        {
            foreach (var child in folder.Folders)
            {
                var node = parent.Nodes.Add(child.Items.Count(i => i.UnRead) > 0 ? child.Name + " (" + child.Items.Count(i => i.UnRead) + ")" : child.Name);
                node.Tag = child;
                AddFolderNodes(node, child);
                if (child == CurrentFolder)
                    _folders.SelectedNode = node;
            }
        }

        private void OnFolderSwitch()
        {
            Text = _explorer.Caption;
            FillItems();
        }

        private void FillItems()
        {
            _items.BeginUpdate();
            _items.Items.Clear();
            // Items are always listed newest first, by ReceivedTime for mail and by Start
            // otherwise; the per-view sort settings that Outlook applies are not modelled.
            foreach (var item in CurrentFolder.Items.OrderByDescending(i => i.IsMail ? i.ReceivedTime : i.Start))
            {
                var row = new ListViewItem(Describe(item)) { Tag = item };
                if (item.UnRead)
                    row.Font = new Font(_items.Font, FontStyle.Bold);
                _items.Items.Add(row);
            }
            _items.EndUpdate();
            _status.Text = CurrentFolder.FolderPath + ": " + CurrentFolder.Items.Count + " items";
            _reading.Clear();
        }

        private static string[] Describe(MailboxItem item)
        {
            switch (MailboxItem.DefaultFolderKind(item.MessageClass))
            {
                case MailFolderKind.Contacts:
                    return new[] { item.FullName, item.CompanyName, string.Empty, item.Email1Address + "  " + item.BusinessTelephoneNumber };
                case MailFolderKind.Calendar:
                    return new[] { item.Organizer, item.Subject, item.Start.ToString("g"), item.Location };
                default:
                    return new[] { item.SenderName, item.Subject, item.ReceivedTime.ToString("g"), item.Attachments.Count > 0 ? item.Attachments.Count + " attachment(s)" : string.Empty };
            }
        }

        private void OnItemSelected()
        {
            var item = _items.SelectedItems.Count > 0 ? (MailboxItem)_items.SelectedItems[0].Tag : null;
            // Picking a different item raises SelectionChange twice here, once as the selection
            // empties and once as the new item is added, where Outlook raises it once for such a
            // change.
            if (_explorer.Selection.Count > 0)
                _explorer.ClearSelection();
            if (item == null)
                return;

            _explorer.AddToSelection(OutlookItem.Wrap(_application, item));
            _reading.Text = string.Join(Environment.NewLine, ItemFields.Of(item).Select(f => f.Label + ": " + f.Get(item)))
                            + Environment.NewLine + Environment.NewLine + item.Body
                            + (item.Attachments.Count > 0 ? Environment.NewLine + Environment.NewLine + "Attachments: " + string.Join(", ", item.Attachments) : string.Empty);
        }

        /// <summary>
        /// The menu bar: File, then the add-in's controls on CommandBars.ActiveMenuBar.
        /// </summary>
        private void RebuildMenus()
        {
            if (_menuRebuildPending)
                return;
            _menuRebuildPending = true;
            BeginInvoke((Action)(() =>
            {
                _menuRebuildPending = false;
                _menu.Items.Clear();
                var file = new ToolStripMenuItem("&File");
                file.DropDownItems.Add("E&xit", null, (sender, e) => Close());
                _menu.Items.Add(file);
                AddMenuItems(_menu.Items, _explorer.CommandBars.ActiveMenuBar.Controls, false);
            }));
        }

        private void AddMenuItems(ToolStripItemCollection items, CommandBarControls controls, bool isDropDown)
        {
            foreach (CommandBarControl control in controls)
            {
                if (!control.Visible)
                    continue;
                if (control.BeginGroup && isDropDown && items.Count > 0)
                    items.Add(new ToolStripSeparator());

                var item = new ToolStripMenuItem(control.Caption) { Enabled = control.Enabled };
                if (control is CommandBarPopup popup)
                    AddMenuItems(item.DropDownItems, popup.Controls, true);
                else
                {
                    item.Checked = ((CommandBarButton)control).State == MsoButtonState.msobstDown;
                    // As in Outlook, an exception from the add-in's handler is reported and the host goes on.
                    item.Click += (sender, e) => _host.Call(control.Caption, control.Execute);
                }
                items.Add(item);
            }
        }
    }
}
