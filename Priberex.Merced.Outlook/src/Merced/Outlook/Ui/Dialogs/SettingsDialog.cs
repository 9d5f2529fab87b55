/*
 * Shows a tabbed options form for an Outlook add-in and moves its values to and from
 * Context.OptionsManager. Construction happens in a fixed order. First the controls are built.
 * Then the indexing tab is put in a loading state while a FolderSettingsController is created for
 * the folder tree. Then the current options are copied into the checkboxes, and the handlers are
 * attached last. OK saves the indexing choices first and the remaining options second. Cancel has
 * no handler, so nothing is written. Two Tools-tab buttons close the dialog, and the find button
 * can leave a chosen mail item in a property for the caller.
 */
namespace Priberex.Merced.Outlook.Ui.Dialogs
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    using Microsoft.Office.Interop.Outlook;
    using Priberex.Merced.Outlook.Core;
    using Priberex.Merced.Outlook.Properties;
    using Priberex.Merced.Outlook.Ui.Controls;
    using Priberex.Merced.Outlook.Utilities;

    using Redemption;

    /// <summary>
    /// Dialog that allows user to configure various settings for the add-in
    /// </summary>
    [SuppressMessage("Microsoft.CodeAnalysis.CSharp.Style", "IDE0034:Simplify 'default' expression", Justification = "Visual Studio 2015 is not available for us to use currently.")]
    public class SettingsDialog : DialogBase
    {
        #region Instance Variables

        /// <summary>
        /// Created in InitializeIndexingTab with this dialog as its argument. It is read and saved
        /// when OK is clicked, and disposed and cleared in Dispose.
        /// </summary>
        private FolderSettingsController _folderSettingsController;
        /// <summary>
        /// Stays false until OnFolderTreeLoaded runs. It decides whether the indexing tab shows the
        /// loading label or the folder tree with its labels.
        /// </summary>
        private bool _indexingTabLoaded = false;

        private IContainer components;

        private TabControl tabControl;
        private TabPage socialMediaTab;
        private Button buttonOk;
        private Button buttonCancel;

        private TabPage moreOptionsTab;
        private GroupBox usageLogGroupBox;
        private CheckBox usageLogParticipationCheckBox;
        private TabPage toolsTab;
        private Button buttonFindEmail;
        private Label label2;
        private Label label1;
        private Button buttonDumpThreads;
        private GroupBox softwareUpdatesGroupBox;
        private CheckBox updatesEnabledCheckBox;
        private CheckBox updatesSilentUpdateCheckBox;
        private TabPage indexingTab;
        private TreeView folderTree;
        private Label foldersLabel;
        private SocialMediaPanel socialMediaPanel;
        private Label itemsChangedLabel;
        private Label itemsRemovedLabel;
        private Label itemsAddedLabel;
        private Label itemsRemovedCountLabel;
        private Label itemsAddedCountLabel;
        private Label itemsInitCountLabel;
        private GroupBox inspectorSidebarGroupBox;
        private CheckBox expandInspectorSidebarOnOpenCheckBox;
        private CheckBox enableInspectorSidebarCheckBox;
        private GroupBox animationsGroupBox;
        private CheckBox animationsCheckBox;
        private CheckBox errorLogParticipationCheckBox;
        private Label labelLoading;
        #endregion Instance Variables

        #region Constructors

        /// <summary>
        /// InitializeComponent must run first because the initializers below read and set its
        /// controls. The SubscribeToEvents handlers are attached after the checkboxes are filled,
        /// so filling them does not trigger those handlers.
        /// </summary>
        public SettingsDialog()
        {
            this.InitializeComponent();
            this.InitializeIndexingTab();
            this.InitializeMoreOptionsTab();
            this.SubscribeToEvents();
        }

        #endregion Constructors

        /// <summary>
        /// Options dialog can be told to select one of its tabs.
        /// </summary>
        public enum TabName
        {
            /// <summary>
            /// Passing None to SelectTab leaves the tab control on whichever tab it already shows.
            /// </summary>
            None,
            Indexing
        }

        #region Public Methods

        /// <summary>
        /// Only Indexing changes the selection. None, and any other value, falls through the switch
        /// without effect.
        /// </summary>
        public void SelectTab(TabName tab) 
        {
            switch (tab)
            {
                case TabName.Indexing:
                    this.tabControl.SelectTab(this.indexingTab);
                    break;
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// The loading state is applied before the controller exists. The tree therefore stays
        /// hidden until OnFolderTreeLoaded flips the flag.
        /// </summary>
        private void InitializeIndexingTab()
        {
            this.UpdateIndexingTabControls();
            this._folderSettingsController = new FolderSettingsController(this);
        }

        /// <summary>
        /// Each dependent checkbox has its Enabled state set directly from its parent. This is
        /// needed because the SubscribeToEvents handlers that normally keep them in step are not
        /// attached yet.
        /// </summary>
        private void InitializeMoreOptionsTab()
        {
            this.usageLogParticipationCheckBox.Checked = this.Options.EnableUsageLog;
            this.errorLogParticipationCheckBox.Checked = this.Options.EnableErrorLog;

            this.updatesEnabledCheckBox.Checked = this.Options.EnableUpdates;
            this.updatesSilentUpdateCheckBox.Visible = true;
            this.updatesSilentUpdateCheckBox.Enabled = this.updatesEnabledCheckBox.Checked;
            this.updatesSilentUpdateCheckBox.Checked = this.Options.EnableSilentUpdates;
            
            this.enableInspectorSidebarCheckBox.Checked = this.Options.EnableInspectorSidebar;
            this.expandInspectorSidebarOnOpenCheckBox.Enabled = this.enableInspectorSidebarCheckBox.Checked;
            this.expandInspectorSidebarOnOpenCheckBox.Checked = this.Options.ExpandInspectorSidebarOnOpen;

            // On Outlook 2010 the second sidebar row is hidden and the group box shrinks from 70
            // to 45 pixels. Otherwise both rows show at the full 70.
            if (OutlookUtilities.IsOutlook2010())
            {
                this.expandInspectorSidebarOnOpenCheckBox.Visible = false;
                this.inspectorSidebarGroupBox.Height = 45;
            }
            else
            {
                this.expandInspectorSidebarOnOpenCheckBox.Visible = true;
                this.inspectorSidebarGroupBox.Height = 70;
            }

            this.animationsCheckBox.Checked = this.Options.EnableAnimations;
        }

        /// <summary>
        /// Public so the indexing tab can be switched from the loading label to the folder tree
        /// once the tree has been filled.
        /// </summary>
        public void OnFolderTreeLoaded()
        {
            this._indexingTabLoaded = true;
            this.UpdateIndexingTabControls();
        }

        private void UpdateIndexingTabControls()
        {
            // Skips the update once the form is being or has been disposed, so a late call does
            // not touch released controls.
            if (!this.IsDisposed && !this.Disposing)
            {
                this.labelLoading.Visible = !this._indexingTabLoaded;
                this.foldersLabel.Visible = this._indexingTabLoaded;
                this.folderTree.Visible = this._indexingTabLoaded;
                this.itemsInitCountLabel.Visible = this._indexingTabLoaded;
            }
        }

        #endregion Private Methods

        #region Public Properties

        public TreeView FolderTree
        {
            get { return this.folderTree; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// The three counts are formatted into their labels. The added/removed lines appear only
        /// when either count is above zero. For example, (120, 5, 0) formats "120" into the
        /// indexed-count resource text and shows "5" and "0" with their labels, while (120, 0, 0)
        /// hides all five change labels.
        /// </summary>
        public void UpdateLabels(int itemsInitCount, int itemsAddedCount, int itemsRemovedCount)
        {
            this.itemsInitCountLabel.Text = string.Format(Resources.OptionsNumItemsCurrentlyIndexed, itemsInitCount.ToString());

            if ((itemsAddedCount > 0) || (itemsRemovedCount > 0))
            {
                this.itemsAddedCountLabel.Text = itemsAddedCount.ToString();
                this.itemsRemovedCountLabel.Text = itemsRemovedCount.ToString();

                // The count labels AutoSize, so their Right edge moves with the digit count. If a
                // count label ends at x=31, its description starts at 32, so wider numbers never
                // overlap the text.
                this.itemsAddedLabel.Left = this.itemsAddedCountLabel.Right + 1;
                this.itemsRemovedLabel.Left = this.itemsRemovedCountLabel.Right + 1;

                SetItemsChangedLabelsVisible(true);
            }
            else
            {
                SetItemsChangedLabelsVisible(false);
            }
        }

        private void SetItemsChangedLabelsVisible(bool isVisible)
        {
            this.itemsAddedCountLabel.Visible = isVisible;
            this.itemsRemovedCountLabel.Visible = isVisible;
            this.itemsAddedLabel.Visible = isVisible;
            this.itemsRemovedLabel.Visible = isVisible;
            this.itemsChangedLabel.Visible = isVisible;
        }

        #endregion Public Methods

        /// <summary>
        /// Each handler is attached through the Invoke of the wrapper that
        /// GenericUtilities.EventHandler returns for it.
        /// </summary>
        private void SubscribeToEvents()
        {
            this.buttonDumpThreads.Click += GenericUtilities.EventHandler<Object, EventArgs>(this.OnDumpThreads).Invoke;
            this.buttonFindEmail.Click += GenericUtilities.EventHandler<Object, EventArgs>(this.OnFindEmail).Invoke;
            this.buttonOk.Click += GenericUtilities.EventHandler<Object, EventArgs>(this.OnOKClicked).Invoke;
            this.updatesEnabledCheckBox.CheckedChanged += GenericUtilities.EventHandler<Object, EventArgs>(this.OnUpdatesEnabledCheckedChanged).Invoke;
            this.enableInspectorSidebarCheckBox.CheckedChanged += GenericUtilities.EventHandler<Object, EventArgs>(this.OnEnableInspectorSidebarCheckedChanged).Invoke;
        }

        /// <summary>
        /// buttonOk carries DialogResult.OK, so the form closes after this handler returns and the
        /// settings are already saved.
        /// </summary>
        private void OnOKClicked(object sender, EventArgs e)
        {
            this.SaveSettings();
        }

        /// <summary>
        /// Indexing is saved before the other options. If SaveIndexingSettings throws,
        /// SaveMoreOptionsSettings does not run.
        /// </summary>
        private void SaveSettings()
        {
            this.SaveIndexingSettings();
            this.SaveMoreOptionsSettings();
        }

        private void SaveIndexingSettings()
        {
            // ReSyncIndex is read before the controller saves its settings, and any
            // synchronization is started after that save, so it crawls the folders now chosen.
            // When no synchronizer exists, the save still happens and the resync is dropped.
            var reSyncIndex = this._folderSettingsController.ReSyncIndex;
            // The controller decides which folder choices are persisted. The flag above was
            // captured beforehand, so the save cannot change it.
            this._folderSettingsController.SaveSettings();

            if (reSyncIndex && (Context.OutlookItemSynchronizer != null))
            {
                Context.OutlookItemSynchronizer.Synchronize();
            }
        }

        /// <summary>
        /// Copies every checkbox straight into the options. A disabled checkbox is still saved:
        /// silent updates keep their checked state even when updates are turned off.
        /// </summary>
        private void SaveMoreOptionsSettings()
        {
            this.Options.EnableUsageLog = this.usageLogParticipationCheckBox.Checked;
            this.Options.EnableUpdates = this.updatesEnabledCheckBox.Checked;
            this.Options.EnableSilentUpdates = this.updatesSilentUpdateCheckBox.Checked;
            this.Options.EnableInspectorSidebar = this.enableInspectorSidebarCheckBox.Checked;
            this.Options.ExpandInspectorSidebarOnOpen = this.expandInspectorSidebarOnOpenCheckBox.Checked;
            this.Options.EnableAnimations = this.animationsCheckBox.Checked;
            this.Options.EnableErrorLog = this.errorLogParticipationCheckBox.Checked;
        }

        /// <summary>
        /// Set only when the find dialog returned an item to open. In that case this dialog closes
        /// so the caller can act on it.
        /// </summary>
        public RDOMail MailItemToOpen { get; private set; }

        /// <summary>
        /// Set only when the find dialog returned no item to open but did return one to forward.
        /// </summary>
        public MailItem MailItemToForward { get; private set; }

        public string TestToSend { get; private set; }

        /// <summary>
        /// An item to open takes precedence over one to forward. If the find dialog returns
        /// neither, this dialog stays open.
        /// </summary>
        private void OnFindEmail(object sender, EventArgs e)
        {
            FindEmailDialogController controller = new FindEmailDialogController(MercedAddIn.Context);
            controller.CreateAndShowDialog();

            if (controller.MailItemToOpen != null)
            {
                this.MailItemToOpen = controller.MailItemToOpen;

                this.Close();
            }
            else if (controller.MailItemToForward != null)
            {
                this.MailItemToForward = controller.MailItemToForward;

                this.Close();
            }
        }

        /// <summary>
        /// The dialog is closed before the thread report is produced.
        /// </summary>
        private void OnDumpThreads(object sender, EventArgs e)
        {
            this.Close();

            ReportingUtilities.ReportThreads();
        }

        /// <summary>
        /// Keeps the silent-update option usable only while checking for updates is on.
        /// </summary>
        private void OnUpdatesEnabledCheckedChanged(object sender, EventArgs e)
        {
            this.updatesSilentUpdateCheckBox.Enabled = this.updatesEnabledCheckBox.Checked;
        }

        private void OnEnableInspectorSidebarCheckedChanged(object sender, EventArgs e)
        {
            this.expandInspectorSidebarOnOpenCheckBox.Enabled = this.enableInspectorSidebarCheckBox.Checked;
        }

        /// <summary>
        /// Reads and writes go straight to the shared OptionsManager with no local copy. Options
        /// therefore change only when SaveMoreOptionsSettings runs.
        /// </summary>
        private OptionsManager Options
        {
            get { return Context.OptionsManager; }
        }

        private void OnButtonDumpStatitics(object sender, EventArgs e)
        {
            Context.DumpStatitics();
            MessageBox.Show("Done!");
        }

        /// <summary>
        /// Disposes the designer container and the folder controller. The controller field is set
        /// to null after disposal, so a repeated Dispose does not dispose it again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                if (this._folderSettingsController != null)
                {
                    // Disposed before base.Dispose releases the form's controls, including the
                    // folder tree.
                    this._folderSettingsController.Dispose();
                    this._folderSettingsController = null;
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tabControl = new TabControl();
            this.socialMediaTab = new TabPage();
            this.socialMediaPanel = new SocialMediaPanel();
            this.indexingTab = new TabPage();
            this.labelLoading = new Label();
            this.itemsRemovedCountLabel = new Label();
            this.itemsAddedCountLabel = new Label();
            this.itemsInitCountLabel = new Label();
            this.itemsRemovedLabel = new Label();
            this.itemsAddedLabel = new Label();
            this.itemsChangedLabel = new Label();
            this.foldersLabel = new Label();
            this.folderTree = new TreeView();
            this.toolsTab = new TabPage();
            this.label2 = new Label();
            this.label1 = new Label();
            this.buttonDumpThreads = new Button();
            this.buttonFindEmail = new Button();
            this.moreOptionsTab = new TabPage();
            this.animationsGroupBox = new GroupBox();
            this.animationsCheckBox = new CheckBox();
            this.inspectorSidebarGroupBox = new GroupBox();
            this.expandInspectorSidebarOnOpenCheckBox = new CheckBox();
            this.enableInspectorSidebarCheckBox = new CheckBox();
            this.softwareUpdatesGroupBox = new GroupBox();
            this.updatesSilentUpdateCheckBox = new CheckBox();
            this.updatesEnabledCheckBox = new CheckBox();
            this.usageLogGroupBox = new GroupBox();
            this.errorLogParticipationCheckBox = new CheckBox();
            this.usageLogParticipationCheckBox = new CheckBox();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.tabControl.SuspendLayout();
            this.socialMediaTab.SuspendLayout();
            this.indexingTab.SuspendLayout();
            this.toolsTab.SuspendLayout();
            this.moreOptionsTab.SuspendLayout();
            this.animationsGroupBox.SuspendLayout();
            this.inspectorSidebarGroupBox.SuspendLayout();
            this.softwareUpdatesGroupBox.SuspendLayout();
            this.usageLogGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabControl.Controls.Add(this.socialMediaTab);
            this.tabControl.Controls.Add(this.indexingTab);
            this.tabControl.Controls.Add(this.toolsTab);
            this.tabControl.Controls.Add(this.moreOptionsTab);
            this.tabControl.Location = new System.Drawing.Point(9, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(354, 374);
            this.tabControl.TabIndex = 0;
            // 
            // socialMediaTab
            // 
            this.socialMediaTab.Controls.Add(this.socialMediaPanel);
            this.socialMediaTab.Location = new System.Drawing.Point(4, 22);
            this.socialMediaTab.Name = "socialMediaTab";
            this.socialMediaTab.Padding = new Padding(3);
            this.socialMediaTab.Size = new System.Drawing.Size(346, 348);
            this.socialMediaTab.TabIndex = 0;
            this.socialMediaTab.Text = Resources.OptionsSocialMediaTab;
            this.socialMediaTab.UseVisualStyleBackColor = true;
            // 
            // socialMediaPanel
            // 
            this.socialMediaPanel.BackColor = System.Drawing.Color.Transparent;
            this.socialMediaPanel.Location = new System.Drawing.Point(5, 5);
            this.socialMediaPanel.Name = "socialMediaPanel";
            this.socialMediaPanel.Size = new System.Drawing.Size(335, 220);
            this.socialMediaPanel.TabIndex = 0;
            // 
            // indexingTab
            // 
            this.indexingTab.Controls.Add(this.labelLoading);
            this.indexingTab.Controls.Add(this.itemsRemovedCountLabel);
            this.indexingTab.Controls.Add(this.itemsAddedCountLabel);
            this.indexingTab.Controls.Add(this.itemsInitCountLabel);
            this.indexingTab.Controls.Add(this.itemsRemovedLabel);
            this.indexingTab.Controls.Add(this.itemsAddedLabel);
            this.indexingTab.Controls.Add(this.itemsChangedLabel);
            this.indexingTab.Controls.Add(this.foldersLabel);
            this.indexingTab.Controls.Add(this.folderTree);
            this.indexingTab.Location = new System.Drawing.Point(4, 22);
            this.indexingTab.Name = "indexingTab";
            this.indexingTab.Padding = new Padding(3);
            this.indexingTab.Size = new System.Drawing.Size(346, 348);
            this.indexingTab.TabIndex = 3;
            this.indexingTab.Text = Resources.OptionsIndexingTab;
            this.indexingTab.UseVisualStyleBackColor = true;
            // 
            // labelLoading
            // 
            this.labelLoading.Location = new System.Drawing.Point(55, 168);
            this.labelLoading.Name = "labelLoading";
            this.labelLoading.Size = new System.Drawing.Size(236, 13);
            this.labelLoading.TabIndex = 11;
            this.labelLoading.Text = "Loading folder list...";
            this.labelLoading.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // itemsRemovedCountLabel
            // 
            this.itemsRemovedCountLabel.AutoSize = true;
            this.itemsRemovedCountLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.itemsRemovedCountLabel.Location = new System.Drawing.Point(17, 306);
            this.itemsRemovedCountLabel.Name = "itemsRemovedCountLabel";
            this.itemsRemovedCountLabel.Size = new System.Drawing.Size(14, 13);
            this.itemsRemovedCountLabel.TabIndex = 10;
            this.itemsRemovedCountLabel.Text = "0";
            this.itemsRemovedCountLabel.Visible = false;
            // 
            // itemsAddedCountLabel
            // 
            this.itemsAddedCountLabel.AutoSize = true;
            this.itemsAddedCountLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.itemsAddedCountLabel.Location = new System.Drawing.Point(17, 288);
            this.itemsAddedCountLabel.Name = "itemsAddedCountLabel";
            this.itemsAddedCountLabel.Size = new System.Drawing.Size(14, 13);
            this.itemsAddedCountLabel.TabIndex = 9;
            this.itemsAddedCountLabel.Text = "0";
            this.itemsAddedCountLabel.Visible = false;
            // 
            // itemsInitCountLabel
            // 
            this.itemsInitCountLabel.AutoSize = true;
            this.itemsInitCountLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.itemsInitCountLabel.Location = new System.Drawing.Point(17, 270);
            this.itemsInitCountLabel.Name = "itemsInitCountLabel";
            this.itemsInitCountLabel.Size = new System.Drawing.Size(13, 13);
            this.itemsInitCountLabel.TabIndex = 8;
            this.itemsInitCountLabel.Text = "0";
            // 
            // itemsRemovedLabel
            // 
            this.itemsRemovedLabel.AutoSize = true;
            this.itemsRemovedLabel.Location = new System.Drawing.Point(33, 306);
            this.itemsRemovedLabel.Name = "itemsRemovedLabel";
            this.itemsRemovedLabel.Size = new System.Drawing.Size(158, 13);
            this.itemsRemovedLabel.TabIndex = 7;
            this.itemsRemovedLabel.Text = "items will be removed from index";
            this.itemsRemovedLabel.Visible = false;
            // 
            // itemsAddedLabel
            // 
            this.itemsAddedLabel.AutoSize = true;
            this.itemsAddedLabel.Location = new System.Drawing.Point(33, 288);
            this.itemsAddedLabel.Name = "itemsAddedLabel";
            this.itemsAddedLabel.Size = new System.Drawing.Size(136, 13);
            this.itemsAddedLabel.TabIndex = 5;
            this.itemsAddedLabel.Text = "items will be added to index";
            this.itemsAddedLabel.Visible = false;
            // 
            // itemsChangedLabel
            // 
            this.itemsChangedLabel.AutoSize = true;
            this.itemsChangedLabel.Location = new System.Drawing.Point(17, 324);
            this.itemsChangedLabel.Name = "itemsChangedLabel";
            this.itemsChangedLabel.Size = new System.Drawing.Size(235, 13);
            this.itemsChangedLabel.TabIndex = 4;
            this.itemsChangedLabel.Text = "Prilator will index new folders when you click OK";
            this.itemsChangedLabel.Visible = false;
            // 
            // foldersLabel
            // 
            this.foldersLabel.AutoSize = true;
            this.foldersLabel.Location = new System.Drawing.Point(17, 14);
            this.foldersLabel.Name = "foldersLabel";
            this.foldersLabel.Size = new System.Drawing.Size(236, 13);
            this.foldersLabel.TabIndex = 1;
            this.foldersLabel.Text = "Select the folders you would like Prilator to index";
            // 
            // folderTree
            // 
            this.folderTree.Location = new System.Drawing.Point(17, 33);
            this.folderTree.Name = "folderTree";
            this.folderTree.Size = new System.Drawing.Size(310, 205);
            this.folderTree.TabIndex = 0;
            // 
            // toolsTab
            // 
            this.toolsTab.Controls.Add(this.label2);
            this.toolsTab.Controls.Add(this.label1);
            this.toolsTab.Controls.Add(this.buttonDumpThreads);
            this.toolsTab.Controls.Add(this.buttonFindEmail);
            this.toolsTab.Location = new System.Drawing.Point(4, 22);
            this.toolsTab.Name = "toolsTab";
            this.toolsTab.Size = new System.Drawing.Size(346, 348);
            this.toolsTab.TabIndex = 2;
            this.toolsTab.Text = Resources.OptionsToolsTab;
            this.toolsTab.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(16, 67);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(170, 29);
            this.label2.TabIndex = 1;
            this.label2.Text = "Debug: Create report of all application threads";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(16, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(170, 29);
            this.label1.TabIndex = 1;
            this.label1.Text = "Debug: Find email message or folder using its EntryID";
            // 
            // buttonDumpThreads
            // 
            this.buttonDumpThreads.Location = new System.Drawing.Point(209, 67);
            this.buttonDumpThreads.Name = "buttonDumpThreads";
            this.buttonDumpThreads.Size = new System.Drawing.Size(121, 23);
            this.buttonDumpThreads.TabIndex = 1;
            this.buttonDumpThreads.Text = "Dump Threads";
            this.buttonDumpThreads.UseVisualStyleBackColor = true;
            // 
            // buttonFindEmail
            // 
            this.buttonFindEmail.Location = new System.Drawing.Point(209, 19);
            this.buttonFindEmail.Name = "buttonFindEmail";
            this.buttonFindEmail.Size = new System.Drawing.Size(121, 23);
            this.buttonFindEmail.TabIndex = 0;
            this.buttonFindEmail.Text = "Find Item by EntryId";
            this.buttonFindEmail.UseVisualStyleBackColor = true;
            // 
            // moreOptionsTab
            // 
            this.moreOptionsTab.Controls.Add(this.animationsGroupBox);
            this.moreOptionsTab.Controls.Add(this.inspectorSidebarGroupBox);
            this.moreOptionsTab.Controls.Add(this.softwareUpdatesGroupBox);
            this.moreOptionsTab.Controls.Add(this.usageLogGroupBox);
            this.moreOptionsTab.Location = new System.Drawing.Point(4, 22);
            this.moreOptionsTab.Name = "moreOptionsTab";
            this.moreOptionsTab.Padding = new Padding(3);
            this.moreOptionsTab.Size = new System.Drawing.Size(346, 348);
            this.moreOptionsTab.TabIndex = 1;
            this.moreOptionsTab.Text = Resources.OptionsMoreOptionsTab;
            this.moreOptionsTab.UseVisualStyleBackColor = true;
            // 
            // animationsGroupBox
            // 
            this.animationsGroupBox.Controls.Add(this.animationsCheckBox);
            this.animationsGroupBox.Location = new System.Drawing.Point(7, 235);
            this.animationsGroupBox.Name = "animationsGroupBox";
            this.animationsGroupBox.Size = new System.Drawing.Size(332, 47);
            this.animationsGroupBox.TabIndex = 3;
            this.animationsGroupBox.TabStop = false;
            this.animationsGroupBox.Text = "Animations";
            // 
            // animationsCheckBox
            // 
            this.animationsCheckBox.AutoSize = true;
            this.animationsCheckBox.Location = new System.Drawing.Point(10, 19);
            this.animationsCheckBox.Name = "animationsCheckBox";
            this.animationsCheckBox.Size = new System.Drawing.Size(112, 17);
            this.animationsCheckBox.TabIndex = 0;
            this.animationsCheckBox.Text = "Enable animations";
            this.animationsCheckBox.UseVisualStyleBackColor = true;
            // 
            // inspectorSidebarGroupBox
            // 
            this.inspectorSidebarGroupBox.Controls.Add(this.expandInspectorSidebarOnOpenCheckBox);
            this.inspectorSidebarGroupBox.Controls.Add(this.enableInspectorSidebarCheckBox);
            this.inspectorSidebarGroupBox.Location = new System.Drawing.Point(7, 159);
            this.inspectorSidebarGroupBox.Name = "inspectorSidebarGroupBox";
            this.inspectorSidebarGroupBox.Size = new System.Drawing.Size(332, 70);
            this.inspectorSidebarGroupBox.TabIndex = 2;
            this.inspectorSidebarGroupBox.TabStop = false;
            this.inspectorSidebarGroupBox.Text = "Sidebar";
            // 
            // expandInspectorSidebarOnOpenCheckBox
            // 
            this.expandInspectorSidebarOnOpenCheckBox.AutoSize = true;
            this.expandInspectorSidebarOnOpenCheckBox.Location = new System.Drawing.Point(29, 42);
            this.expandInspectorSidebarOnOpenCheckBox.Name = "expandInspectorSidebarOnOpenCheckBox";
            this.expandInspectorSidebarOnOpenCheckBox.Size = new System.Drawing.Size(148, 17);
            this.expandInspectorSidebarOnOpenCheckBox.TabIndex = 1;
            this.expandInspectorSidebarOnOpenCheckBox.Text = Resources.OptionsInspectorSidebarExpandOnOpen;
            this.expandInspectorSidebarOnOpenCheckBox.UseVisualStyleBackColor = true;
            // 
            // enableInspectorSidebarCheckBox
            // 
            this.enableInspectorSidebarCheckBox.AutoSize = true;
            this.enableInspectorSidebarCheckBox.Location = new System.Drawing.Point(10, 19);
            this.enableInspectorSidebarCheckBox.Name = "enableInspectorSidebarCheckBox";
            this.enableInspectorSidebarCheckBox.Size = new System.Drawing.Size(265, 17);
            this.enableInspectorSidebarCheckBox.TabIndex = 0;
            this.enableInspectorSidebarCheckBox.Text = Resources.OptionsInspectorSidebarEnable;
            this.enableInspectorSidebarCheckBox.UseVisualStyleBackColor = true;
            this.enableInspectorSidebarCheckBox.CheckedChanged += OnEnableInspectorSidebarCheckedChanged;
            // 
            // softwareUpdatesGroupBox
            // 
            this.softwareUpdatesGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.softwareUpdatesGroupBox.Controls.Add(this.updatesSilentUpdateCheckBox);
            this.softwareUpdatesGroupBox.Controls.Add(this.updatesEnabledCheckBox);
            this.softwareUpdatesGroupBox.Location = new System.Drawing.Point(7, 82);
            this.softwareUpdatesGroupBox.Name = "softwareUpdatesGroupBox";
            this.softwareUpdatesGroupBox.Size = new System.Drawing.Size(333, 70);
            this.softwareUpdatesGroupBox.TabIndex = 1;
            this.softwareUpdatesGroupBox.TabStop = false;
            this.softwareUpdatesGroupBox.Text = "Software updates";
            // 
            // updatesSilentUpdateCheckBox
            // 
            this.updatesSilentUpdateCheckBox.AutoSize = true;
            this.updatesSilentUpdateCheckBox.Location = new System.Drawing.Point(29, 42);
            this.updatesSilentUpdateCheckBox.Name = "updatesSilentUpdateCheckBox";
            this.updatesSilentUpdateCheckBox.Size = new System.Drawing.Size(167, 17);
            this.updatesSilentUpdateCheckBox.TabIndex = 1;
            this.updatesSilentUpdateCheckBox.Text = Resources.OptionsUpdatesUpdateSilently;
            this.updatesSilentUpdateCheckBox.UseVisualStyleBackColor = true;
            // 
            // updatesEnabledCheckBox
            // 
            this.updatesEnabledCheckBox.AutoSize = true;
            this.updatesEnabledCheckBox.Location = new System.Drawing.Point(10, 19);
            this.updatesEnabledCheckBox.Name = "updatesEnabledCheckBox";
            this.updatesEnabledCheckBox.Size = new System.Drawing.Size(113, 17);
            this.updatesEnabledCheckBox.TabIndex = 0;
            this.updatesEnabledCheckBox.Text = Resources.OptionsUpdatesCheckForUpdates;
            this.updatesEnabledCheckBox.UseVisualStyleBackColor = true;
            // 
            // usageLogGroupBox
            // 
            this.usageLogGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.usageLogGroupBox.Controls.Add(this.errorLogParticipationCheckBox);
            this.usageLogGroupBox.Controls.Add(this.usageLogParticipationCheckBox);
            this.usageLogGroupBox.Location = new System.Drawing.Point(6, 6);
            this.usageLogGroupBox.Name = "usageLogGroupBox";
            this.usageLogGroupBox.Size = new System.Drawing.Size(333, 70);
            this.usageLogGroupBox.TabIndex = 0;
            this.usageLogGroupBox.TabStop = false;
            this.usageLogGroupBox.Text = "Product improvement program";
            // 
            // errorLogParticipationCheckBox
            // 
            this.errorLogParticipationCheckBox.AutoSize = true;
            this.errorLogParticipationCheckBox.Location = new System.Drawing.Point(10, 42);
            this.errorLogParticipationCheckBox.Name = "errorLogParticipationCheckBox";
            this.errorLogParticipationCheckBox.Size = new System.Drawing.Size(295, 17);
            this.errorLogParticipationCheckBox.TabIndex = 0;
            this.errorLogParticipationCheckBox.Text = "Help improve Prilator by sending anonymous error reports";
            this.errorLogParticipationCheckBox.UseVisualStyleBackColor = true;
            // 
            // usageLogParticipationCheckBox
            // 
            this.usageLogParticipationCheckBox.AutoSize = true;
            this.usageLogParticipationCheckBox.Location = new System.Drawing.Point(10, 19);
            this.usageLogParticipationCheckBox.Name = "usageLogParticipationCheckBox";
            this.usageLogParticipationCheckBox.Size = new System.Drawing.Size(292, 17);
            this.usageLogParticipationCheckBox.TabIndex = 0;
            this.usageLogParticipationCheckBox.Text = Resources.OptionsUsageLogParticipation;
            this.usageLogParticipationCheckBox.UseVisualStyleBackColor = true;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOk.DialogResult = DialogResult.OK;
            this.buttonOk.Location = new System.Drawing.Point(205, 394);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 0;
            this.buttonOk.Text = "&OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(286, 394);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "&Cancel";
            // 
            // SettingsDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(370, 426);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingsDialog";
            this.ShowIcon = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Prilator Options";
            this.tabControl.ResumeLayout(false);
            this.socialMediaTab.ResumeLayout(false);
            this.indexingTab.ResumeLayout(false);
            this.indexingTab.PerformLayout();
            this.toolsTab.ResumeLayout(false);
            this.moreOptionsTab.ResumeLayout(false);
            this.animationsGroupBox.ResumeLayout(false);
            this.animationsGroupBox.PerformLayout();
            this.inspectorSidebarGroupBox.ResumeLayout(false);
            this.inspectorSidebarGroupBox.PerformLayout();
            this.softwareUpdatesGroupBox.ResumeLayout(false);
            this.softwareUpdatesGroupBox.PerformLayout();
            this.usageLogGroupBox.ResumeLayout(false);
            this.usageLogGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
