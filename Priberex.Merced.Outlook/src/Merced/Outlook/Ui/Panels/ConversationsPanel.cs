/*
 * Configures a list panel for email conversations: two-line rows with icons, state, badges,
 * sub-item counts and a menu, showing sender and date columns. The constructor sets base-panel
 * flags and builds three property displays. It registers them as displayed, sortable and
 * perspective properties, with date as both the default and the current sort. The three displays
 * are exposed read-only to callers.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public class ConversationsPanel : ListItemsPanel
    {
        private const string HEADER_PREFIX = "Conversations";
        private Priberex.Merced.Outlook.Model.ItemPropertyDisplay _senderProperty;
        private Priberex.Merced.Outlook.Model.ItemPropertyDisplay _dateProperty;
        private Priberex.Merced.Outlook.Model.ItemPropertyDisplay _roleProperty;

        public ConversationsPanel()
        {
            base.EnableSubItemCountIndicator = true;
            base.EnableItemIcons = true;
            base.EnableItemState = true;
            base.EnableItemBadge = true;
            base.EnableMenu = true;

            // Icon, header text and node kind tie this panel to EmailConversation nodes.
            base.Icon = Assets.Assets.ListConversations;
            base.HeaderPrefix = HEADER_PREFIX;
            base.NodeKind = NodeKind.EmailConversation;
            base.RowSize = ItemSize.DoubleLine;

            // Sender and date both take SubItemColor from the item style, with
            // ItemPropertyDisplay.DefaultTextColor passed as the fallback.
            this._senderProperty = new ItemPropertyDisplay( ItemPropertyUtilities.SenderPropertyName );
            this._senderProperty.TextAlign = HorizontalAlignment.Left;
            this._senderProperty.Width = 150;
            this._senderProperty.TextColor = StyleManager.GetColor(ItemStyle, "SubItemColor", ItemPropertyDisplay.DefaultTextColor );

            this._dateProperty = new ItemPropertyDisplay( ItemPropertyUtilities.DateTimePropertyName );
            // Date is the only property here given Ascending false.
            this._dateProperty.Ascending = false;
            this._dateProperty.TextAlign = HorizontalAlignment.Right;
            this._dateProperty.Width = 60;
            this._dateProperty.TextColor = StyleManager.GetColor(ItemStyle, "SubItemColor", ItemPropertyDisplay.DefaultTextColor );

            // Role is neither a displayed column nor sortable; it is only added below as a
            // perspective.
            this._roleProperty = new ItemPropertyDisplay( ItemPropertyUtilities.PersonRolePropertyName );

            base.AddProperty( this._senderProperty );
            base.AddProperty( this._dateProperty );

            // Sort choices are registered date first, then sender.
            base.AddSortableProperty( this._dateProperty );
            base.AddSortableProperty( this._senderProperty );

            // Both the default and the current sort point at date, so the panel starts sorted by
            // it.
            base.DefaultSortedByProperty = this._dateProperty;
            base.SortedByProperty = this._dateProperty;

            base.AddPerspective( this._dateProperty );
            base.AddPerspective( this._senderProperty );
            base.AddPerspective( this._roleProperty );

            // The item layout matches the DoubleLine row size set above.
            this.ListView.ItemLayout = ListViewItemLayout.HorizontalDoubleLine;
        }

        public ItemPropertyDisplay SenderProperty
        {
            get { return this._senderProperty; }
        }

        public ItemPropertyDisplay DateProperty
        {
            get { return this._dateProperty; }
        }

        public ItemPropertyDisplay RoleProperty
        {
            get { return this._roleProperty; }
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            // The base dispose runs for both values of disposing.
            base.Dispose( disposing );
        }


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // MessagesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "MessagesPanel";
            this.ResumeLayout( false );
        }

        #endregion
    }
}
