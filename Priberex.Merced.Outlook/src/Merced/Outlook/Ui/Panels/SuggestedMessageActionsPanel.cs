/*
 * A list panel showing items of the meeting-request and street-address kinds as highlighted,
 * double-line rows with icons and no header. The panel hides itself whenever its list is empty,
 * and clearing it re-runs that check.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Ui.Controls;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public class SuggestedMessageActionsPanel : ListItemsPanel
    {
        private const string HEADER_PREFIX = "Actions";
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            // 
            // ActionsPanel
            // 
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ActionsPanel";
            this.ResumeLayout(false);

        }

        #endregion

        public SuggestedMessageActionsPanel()
        {
            EnableItemIcons = true;
            EnableHeader = false;
            HeaderPrefix = HEADER_PREFIX;
            // The two kinds are combined with a bitwise OR, so the panel covers both.
            NodeKind = NodeKind.MeetingRequest | NodeKind.StreetAddress;
            RowSize = ItemSize.DoubleLine;
            // Sets MinimumNumberOfVisibleItems to 1.
            MinimumNumberOfVisibleItems = 1;
            ListView.ItemLayout = ListViewItemLayout.HorizontalDoubleLine;
        }



        protected override ListViewItemEx CreateListViewItem(Item item)
        {
            ListViewItemEx listItem = base.CreateListViewItem(item);

            // Highlight the item.
            listItem.Highlighted = true;

            return listItem;
        }

        public override void ClearControl()
        {
            base.ClearControl();
            UpdateVisibility();
        }

        protected override void UpdateVisibility()
        {
            base.UpdateVisibility();


            // Visibility follows only emptiness: the panel shows once it holds at least one item
            // and hides at zero.
            this.Visible = !IsEmpty();

        }



     
    }
}
