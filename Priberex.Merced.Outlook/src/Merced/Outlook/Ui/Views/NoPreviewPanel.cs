/*
 * Placeholder preview shown when an item cannot be previewed. ActivateItem picks a title and an
 * explanatory message by the item's runtime type: message, attachment, or any other item. The
 * three messages are formatted with the application name once, when the class is first used.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Views
{
    public class NoPreviewPanel : PreviewPanel
    {
        private const string MessageNotAvailableTitle = "Message not available";
        private const string AttachmentNotAvailableTitle = "Attachment not available";
        private const string ItemNotAvailableTitle = "Item not available";

        /// <summary>
        /// Built once per process, so a change to ApplicationName after the type is initialized is
        /// not reflected.
        /// </summary>
        private static readonly string MessageNotAvailableMessage =
            string.Format(
                "{0} cannot show preview for this message right now.\r\n\r\n" +
                "This message has been deleted or has not been indexed yet.",
                Properties.Resources.ApplicationName);

        private static readonly string AttachmentNotAvailableMessage =
            string.Format(
                "{0} cannot show preview for this attachment right now.\r\n\r\n" +
                "This attachment has been deleted or has not been indexed yet.",
                Properties.Resources.ApplicationName);

        private static readonly string ItemNotAvailableMessage =
            string.Format(
                "{0} cannot show preview for this item right now.\r\n\r\n" +
                "This item has been deleted or has not been indexed yet.",
                Properties.Resources.ApplicationName);

        #region IContainer Members
        private IContainer components;
        private LabelEx infoLabel;

        protected override void Dispose( bool disposing )
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// The label is anchored on all four sides, so it grows with the panel and keeps its text
        /// centered.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.infoLabel = new LabelEx( this.components );
            this.SuspendLayout();
            // 
            // Label
            // 
            this.infoLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.infoLabel.Cursor = Cursors.Default;
            this.infoLabel.EmptyText = "";
            this.infoLabel.EmptyTextColor = Color.Gray;
            this.infoLabel.Font = new Font("Arial", 11.25F );
            this.infoLabel.ForeColor = Color.FromArgb(119, 119, 119);
            this.infoLabel.Location = new Point(3, 3);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new Size(329, 231);
            this.infoLabel.StyleName = "InfoLabel";
            this.infoLabel.TabIndex = 1;
            this.infoLabel.Text = string.Format("{0} cannot show preview for this message right now.\r\n\r\nThis message has been deleted or has not been indexed yet.\r\n", Properties.Resources.ApplicationName);
            this.infoLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.infoLabel.TextToHighlight = null;
            // 
            // NoPreviewPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.White;
            this.Controls.Add(this.infoLabel);
            this.MaximizedSize = new Size(335, 351);
            this.MinimizedSize = new Size(335, 351);
            this.Name = "NoDocumentPreviewPanel";
            this.Size = new Size(335, 237);
            this.ResumeLayout(false);

        }

        public NoPreviewPanel()
        {
            InitializeComponent();

            StyleName = "DocumentView";
            ViewIcon = Assets.Assets.MessageIcon;
            ViewTitle = MessageNotAvailableTitle;

            // Overwrites the designer's maximized size with the current size. For example, 335×351
            // becomes 335×237, while MinimizedSize stays 335×351.
            MaximizedSize = this.Size;
        }

        public override void ActivateItem(Item item, Item initiatingItem)
        {
            // The base call comes first, so the title and text chosen below are the last values
            // written.
            base.ActivateItem(item, initiatingItem);

            // A type that is neither MessageItem nor AttachmentItem, including null, falls through
            // to the generic item text.
            if (item is MessageItem)
            {
                ViewTitle = MessageNotAvailableTitle;
                infoLabel.Text = MessageNotAvailableMessage;
            }
            else if (item is AttachmentItem)
            {
                ViewTitle = AttachmentNotAvailableTitle;
                infoLabel.Text = AttachmentNotAvailableMessage;
            }
            else
            {
                ViewTitle = ItemNotAvailableTitle;
                infoLabel.Text = ItemNotAvailableMessage;
            }
        }

        public override void ApplyStyle()
        {
            // With no matching style, the current colors stay. When the style exists, each color
            // falls back to its current value if that key is missing.
            if (StyleManager.HasStyle(StyleName))
            {
                ViewColor = StyleManager.GetColor(StyleName, "Color", ViewColor);
                BackColor = StyleManager.GetColor(StyleName, "PreviewBackColor", BackColor);
            }
        }
    }
}
