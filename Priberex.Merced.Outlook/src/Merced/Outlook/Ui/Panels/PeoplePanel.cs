using System.Windows.Forms;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;


namespace Priberex.Merced.Outlook.Ui.Panels
{
    /// <summary>
    /// Displays personal metadata about the selected Email's sender
    /// and recipients.
    /// </summary>
    public class PeoplePanel : CustomizableListItemsPanel
    {
        /// <summary>
        /// Default header text. A HeaderPrefix assigned after construction, as the conversation
        /// view does, replaces it.
        /// </summary>
        const string HEADER_PREFIX = "People";

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Create a new instance of an PeoplePanel.
        /// </summary>
        public PeoplePanel()
        {
            // These defaults are set in the constructor, so designer-generated settings applied
            // afterwards by a host override them. The conversation view, for instance, turns the
            // menu off again.
            EnableItemIcons = true;
            EnableMenu = true;
            Icon = Assets.Assets.ListPeople;
            HeaderPrefix = HEADER_PREFIX;
            NodeKind = NodeKind.Person;
            RowSize = ItemSize.DoubleLine;

            //We want to show the person details
            ItemPropertyDisplay pdPersonInfo =
                new ItemPropertyDisplay(
                ItemPropertyUtilities.PersonDetailsPropertyName);
            pdPersonInfo.TextAlign = HorizontalAlignment.Left;
            pdPersonInfo.Width = 150;
            pdPersonInfo.TextColor = StyleManager.GetColor(
                ItemStyle, "SubItemColor", ItemPropertyDisplay.DefaultTextColor);
            AddProperty(pdPersonInfo);

            //..and the name
            ItemProperty pSearchByName =
                new ItemProperty(
                    ItemPropertyUtilities.NamePropertyName);
            AddSortableProperty(pSearchByName);
            
            // The horizontal double-line layout is set last, after the properties it lays out have
            // been added.
            ListView.ItemLayout = ListViewItemLayout.HorizontalDoubleLine;

        }//PeoplePanel

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed;
        /// otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }//Dispose

        #region Component Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            // 
            // PeoplePanel
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            
            this.Name = "PeoplePanel";
            this.ResumeLayout(false);

        }//InitializeComponent

        #endregion

    }//PeoplePanel

}//namespace
