/*
 * View holding one messages list panel, configured entirely in the constructor. The panel lists
 * email messages reached through metadata or related relations, with header, menu, popup previews
 * and double-line rows. ApplyStyle then replaces the view color and background with values from
 * the "SearchView" style when that style is defined.
 */
using System.Windows.Forms;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Views
{
    /// <summary>
    /// The messages related to one message (its conversation, or the messages sharing the
    /// entities chosen in the search pad), reached by dropping the message on the search bar.
    /// </summary>
    public sealed class RelatedMessagesViewPanel : ViewPanel
    {
        private readonly MessagesPanel messagesPanel = new MessagesPanel();

        public RelatedMessagesViewPanel()
        {
            // Anchored to top, left and right, so the list stretches with the view's width while
            // its height follows its size mode.
            messagesPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            messagesPanel.DisplayName = "Related Messages";
            messagesPanel.HeaderPrefix = "Related Messages";
            messagesPanel.EmptyListHandling = ListItemsPanel.EmptyListHandlingOptions.ShowLabel;
            messagesPanel.EmptyListStatus = "No messages found";
            messagesPanel.LoadingListStatus = "Searching...";
            messagesPanel.EnableHeader = true;
            messagesPanel.EnableMenu = true;
            messagesPanel.EnablePopupPreviews = true;
            messagesPanel.ShowItemPreviews = true;
            messagesPanel.NodeKind = NodeKind.EmailMessage;
            // Combines metadata and related relations but leaves out Direct, which the search
            // view's panels include.
            messagesPanel.RelationKind = RelationKind.Metadata | RelationKind.Related;
            messagesPanel.RowSize = ListItemsPanel.ItemSize.DoubleLine;
            messagesPanel.SizeMode = DataPanel.PanelSizeMode.DynamicSnappable;
            messagesPanel.StyleName = "ListItemsPanel";
            messagesPanel.ItemStyle = "ItemProperty";
            Controls.Add(messagesPanel);

            Name = "RelatedMessagesViewPanel";
            // White is only the starting background; ApplyStyle replaces it when the "SearchView"
            // style exists.
            BackColor = System.Drawing.Color.White;
            StyleName = "SearchView";
            ViewIcon = Assets.Assets.ViewIconSearch;
            ViewTitle = "Related Messages";
            // The panel is added to Controls above and also registered through AddPanel; the
            // address preview registers its map panel through AddPanel alone.
            AddPanel(messagesPanel);
        }

        public override void ApplyStyle()
        {
            // Without this style the constructor's color and background stay in place.
            if (StyleManager.HasStyle(StyleName))
            {
                ViewColor = StyleManager.GetColor(StyleName, "Color", ViewColor);
                BackColor = StyleManager.GetColor(StyleName, "ViewBackColor", BackColor);
            }
        }
    }
}
