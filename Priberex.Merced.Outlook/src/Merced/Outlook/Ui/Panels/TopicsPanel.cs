/*
 * A customizable list panel for topics. It enables item icons and the context menu, and sets the
 * "Topics" header prefix and NodeKind.Topic, which the inherited add-item button uses when
 * creating new entities. The single displayed property is the item name, registered as sortable.
 */
using System.Drawing;

using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public class TopicsPanel : CustomizableListItemsPanel
    {
        #region Constants

        private const string HEADER_PREFIX = "Topics";
 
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
            // TopicsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "TopicsPanel";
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
        
        public TopicsPanel()
        {
            this.EnableItemIcons = true;
            this.EnableMenu = true;
            this.HeaderPrefix = HEADER_PREFIX;
            // NodeKind decides what kind of entity the inherited AddEntity asks the feedback
            // controller to create.
            this.NodeKind = NodeKind.Topic;
            ItemProperty name = ItemProperty.FromString(ItemPropertyUtilities.NamePropertyName);
            // Registered through AddSortableProperty rather than AddProperty, so the list can be
            // ordered by name.
            this.AddSortableProperty(name);
        }

        #endregion
    }
}
