/*
 * A customizable list panel whose only change from its base is the "Items" header prefix. It sets
 * no NodeKind, icon or displayed properties of its own, so whatever those are comes from the base
 * panels. New entities go through the inherited add-button path.
 */
using System.Drawing;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Core;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public class MixedItemsListPanel : CustomizableListItemsPanel
    {
        #region Constants

        private const string HEADER_PREFIX = "Items";
 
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
        /// <summary>
        /// Disposes this level's own designer container before chaining to the base Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Constructors
        
        public MixedItemsListPanel()
        {
            // The header prefix is the only setting this constructor changes.
            this.HeaderPrefix = HEADER_PREFIX;
        }

        #endregion
    }
}
