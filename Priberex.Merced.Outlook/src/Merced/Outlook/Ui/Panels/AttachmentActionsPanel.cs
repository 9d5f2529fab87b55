/*
 * Binds one AttachmentItem to a strip of three designer-built buttons (save, forward, open) and
 * routes each click to the matching item method. ShowAttachmentDetails resets the panel, stores
 * the new item and then calls OnControlLoaded, while ClearControl sets the item back to null, so
 * clicks made with no item shown do nothing.
 */
using System;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Core;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public sealed partial class AttachmentActionsPanel : ActionsPanel
    {
        private AttachmentItem _attachmentItem;
        private bool _enableSeparator;

        public bool EnableSeparator
        {
            get { return _enableSeparator; }
            set
            {
                _enableSeparator = value;
                UpdateControls();
            }
        }

        public AttachmentActionsPanel()
        {
            // The three buttons are created here, so this call must come before AddButtons
            // registers them with the base panel.
            InitializeComponent();

            AddButtons();
            UpdateControls();

            StyleName = "ActionsPanel";
        }

        protected override void AddButtons()
        {
            AddButton(saveAttachment, OnSaveAttachment);
            AddButton(forwardAttachment, OnForwardAttachment);
            AddButton(openAttachment, OnOpenAttachment);
        }

        public override void ClearControl()
        {
            base.ClearControl();
            _attachmentItem = null;
        }

        public void ShowAttachmentDetails(AttachmentItem attachmentItem)
        {
            // Clearing first runs the base reset and drops any previously shown item before the
            // new one is stored.
            ClearControl();

            _attachmentItem = attachmentItem;
            OnControlLoaded();
        }

        private void UpdateControls()
        {
        }

        private void OnOpenAttachment(object sender, EventArgs e)
        {
            // This null check matters because ClearControl empties the field while the buttons
            // stay registered and clickable.
            if (_attachmentItem != null)
            {
                _attachmentItem.Launch();
            }
        }

        private void OnForwardAttachment(object sender, EventArgs e)
        {
            if (_attachmentItem != null)
            {
                _attachmentItem.Forward();
            }
        }

        private void OnSaveAttachment(object sender, EventArgs e)
        {
            if (_attachmentItem != null)
            {
                _attachmentItem.SaveAs();
            }
        }

        private void OnViewAttachment(object sender, EventArgs e)
        {
            if (_attachmentItem != null)
            {
                // The source type becomes PreviewActionClick when the direct parent is a
                // PreviewPanel and ActionClick otherwise, and the activation is always marked
                // manual.
                var args = new ViewActivatedEventArgs { Source = this, SourceType = Parent is Views.PreviewPanel ? EventSourceType.PreviewActionClick : EventSourceType.ActionClick, ActivatedManually = true };
                _attachmentItem.Navigate(SideBarController, args);
            }
        }
    }
}
