/*
 * A one-button actions panel for a conversation preview. ShowConversationDetails stores the
 * conversation item, and clicking the button navigates the sidebar to it as a manual
 * preview-action activation. The button stays pinned to the panel's right edge as the panel
 * resizes.
 */
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public sealed partial class ConversationPreviewActionsPanel : ActionsPanel
    {
        /// <summary>
        /// Set by ShowConversationDetails and reset to null by ClearControl. The click handler does
        /// nothing while it is null.
        /// </summary>
        private ConversationItem _conversationItem;

        public ConversationPreviewActionsPanel()
        {
            InitializeComponent();

            // Runs after InitializeComponent because AddButtons registers the button field that
            // InitializeComponent creates.
            AddButtons();

            viewConversation.StyleName = "ActionsPanelButton";
            viewConversation.ApplyStyle();

            StyleName = "ActionsPanel";
        }

        protected override void AddButtons()
        {
            AddButton(viewConversation, OnNavigateToConversation);
        }

        public override void ClearControl()
        {
            base.ClearControl();

            _conversationItem = null;
        }

        protected override void OnSizeChanged(System.EventArgs e)
        {
            base.OnSizeChanged(e);

            // A size change may arrive before InitializeComponent has assigned the button, so the
            // field is checked first.
            if (viewConversation == null)
            {
                return;
            }

            // Keeps a 2-pixel right margin. With the designer width of 262 and a button width of
            // 94, Left is 166, which matches the designer location.
            viewConversation.Left = Width - viewConversation.Width - 2;
        }

        public void ShowConversationDetails(ConversationItem conversationItem)
        {
            ClearControl();

            _conversationItem = conversationItem;

            OnControlLoaded();
        }

        #region Event handlers

        private void OnNavigateToConversation(object sender, System.EventArgs e)
        {
            if (_conversationItem != null)
            {
                var viewArgs = new ViewActivatedEventArgs
                                   {
                                       Source = this,
                                       SourceType = EventSourceType.PreviewActionClick,
                                       ActivatedManually = true
                                   };
                _conversationItem.Navigate(SideBarController, viewArgs);
            }
        }

        #endregion
    }
}
