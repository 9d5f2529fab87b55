/*
 * Adds an "add item" button to the header of a list panel, so the user can create a new entity of
 * the panel's NodeKind. Clicking it opens AddEntityDialog and passes the entered name to
 * AddEntity. AddEntity sends it to the feedback controller, attaching it to the current node when
 * that node is an email message and creating it on its own otherwise. AddEntityCallback then puts
 * the returned node into the list if it still belongs to what is shown. EnableCustomization shows
 * or hides the button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Utilities;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public class CustomizableListItemsPanel : ListItemsPanel
    {
        #region Members

        /// <summary>
        /// Backing value for EnableCustomization, false by default. The button's visibility is only
        /// applied when the property is assigned, so until then the button keeps whatever
        /// CreateHeaderButton gave it.
        /// </summary>
        private bool _enableCustomization;

        private Controls.ButtonEx _buttonAddItem;

        private ToolTip _tooltip = new ToolTip();

        #endregion

        #region Constructors
        
        public CustomizableListItemsPanel()
        {
            InitializeComponent();
            InitializeButtons();
        }

        #endregion

        #region Private Methods

        private void InitializeButtons()
        {
            _buttonAddItem = this.CreateHeaderButton(Assets.Assets.AddItem, "Add new item to this list");
            _buttonAddItem.Click += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(OnAddItemButtonClick));
            this.AddHeaderButton(_buttonAddItem);
        }

        private void UpdateControls()
        {
            _buttonAddItem.Visible = EnableCustomization;
            UpdateHeaderButtons();
        }

        private void OnAddItemButtonClick(object sender, EventArgs e)
        {
            AddEntityDialog addTopicDialog = new AddEntityDialog();

            // The dialog is modal and owned by SideBarController.Host. Any result other than OK,
            // such as cancel or closing the window, adds nothing.
            DialogResult result = addTopicDialog.ShowDialog(SideBarController.Host);
            if (result == DialogResult.OK)
            {
                string newEntityName = addTopicDialog.NewEntityName;
                AddEntity(newEntityName);
            }
        }

        /// <summary>
        /// Virtual so subclasses can change how a name becomes an entity. Both branches use this
        /// panel's NodeKind and report back through AddEntityCallback. The early return keeps a
        /// message-bound add from also creating a standalone entity.
        /// </summary>
        protected virtual void AddEntity(string newEntityName)
        {
            // check if current node is a message
            if (CurrentNode != null)
            {
                if (CurrentNode.Kind == Priberex.Merced.Core.NodeKind.EmailMessage
                    )
                {
                    Context.FeedbackController.AddEntityToMessage(
                        CurrentNode.Id,
                        NodeKind,
                        newEntityName,
                        AddEntityCallback
                        );
                    return;
                }
            }
            
            Context.FeedbackController.AddEntity(
                        NodeKind,
                        newEntityName,
                        AddEntityCallback
                        );
        }

        /// <summary>
        /// messageId is the message the entity was attached to, or Identity.Empty for a standalone
        /// add, and a null entityNode adds nothing. Because &amp;&amp; binds tighter than ||, the
        /// node is listed only when a current node exists and either its id equals messageId or
        /// messageId is Empty. A result for a message the user has since left is therefore dropped.
        /// </summary>
        private void AddEntityCallback(Identity messageId, INode entityNode)
        {
            UiUtilities.Invoke(
                () =>
                    {
                        if (entityNode != null)
                        {
                            // Display result in UI only if node is relevant
                            if (CurrentNode != null && CurrentNode.Id == messageId
                                || CurrentNode != null && messageId == Identity.Empty
                                )
                            {
                                AddNodeToList(entityNode);
                            }
                        }
                    }
                );
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Releases this class's own designer container and then chains to the base panel, so each
        /// level of the hierarchy disposes its own components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Properties

        public bool EnableCustomization
        {
            get
            {
                return _enableCustomization;
            }
            set
            {
                // Any assignment, even of the same value, re-applies the button's visibility and
                // refreshes the header buttons.
                _enableCustomization = value;
                UpdateControls();
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomizableListItemsPanel));
            this.contentPane.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonSearch
            // 
            this.buttonSearch.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(217)))), ((int)(((byte)(233)))));
            // 
            // CustomizableListItemsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CustomizableListItemsPanel";
            this.Controls.SetChildIndex(this.buttonSearch, 0);
            this.Controls.SetChildIndex(this.panelHeader, 0);
            this.Controls.SetChildIndex(this.contentPane, 0);
            this.contentPane.ResumeLayout(false);
            this.ResumeLayout(false);
            
        }

        #endregion
    }
}
