/*
 * A customizable list panel for organizations. Its constructor sets the icon, header prefix and
 * NodeKind.Organization, which the inherited add-item path uses when creating entities. It also
 * sets a two-line row layout. Each row shows a single organization-info property, drawn
 * left-aligned at width 200 in the style's "SubItemColor".
 */
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public class OrganizationsPanel : CustomizableListItemsPanel
    {
        #region Constants

        private const string HEADER_PREFIX = "Organizations";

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
            this.SuspendLayout();
            // 
            // OrganizationsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "OrganizationsPanel";
            this.ResumeLayout(false);

        }

        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Constructors
        
        public OrganizationsPanel()
        {
            this.EnableItemIcons = true;           
            this.Icon = Priberex.Merced.Outlook.Ui.Assets.Assets.ListOrganizations;
            this.HeaderPrefix = HEADER_PREFIX;
            this.NodeKind = NodeKind.Organization;
            // The double-line row size and the HorizontalDoubleLine item layout set at the end are
            // meant to go together; changing one without the other can leave row height and item
            // layout mismatched.
            this.RowSize = ItemSize.DoubleLine;
            ItemPropertyDisplay nameAndDetails = new ItemPropertyDisplay(
                ItemPropertyUtilities.OrganizationInfoPropertyName
                );
            nameAndDetails.TextAlign = HorizontalAlignment.Left;
            nameAndDetails.Width = 200;
            // Takes "SubItemColor" from the panel's item style, falling back to
            // ItemPropertyDisplay.DefaultTextColor when the style does not supply it.
            nameAndDetails.TextColor  = StyleManager.GetColor(
                this.ItemStyle,
                "SubItemColor", 
                ItemPropertyDisplay.DefaultTextColor
                );
            // The property is registered only after its alignment, width and color are set.
            this.AddProperty(nameAndDetails);
            this.ListView.ItemLayout = Priberex.Merced.Outlook.Ui.Controls.ListViewItemLayout.HorizontalDoubleLine;
        }

        #endregion
    }
}
