/*
 * Configures a customizable list panel for related items, with icons shown and an item-type
 * perspective added.
 */
using System.Windows.Forms;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Core;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public partial class RelatedItemsListPanel : CustomizableListItemsPanel
    {
        #region Private Fields

        private const string HEADER_PREFIX = "Related Items";

        #endregion Private Fields

        #region Public Constructors

        public RelatedItemsListPanel() : base()
        {
            this.HeaderPrefix = HEADER_PREFIX;

            // The two kinds are combined as flags, so the panel covers both.
            this.NodeKind = NodeKind.MeetingRequest | NodeKind.StreetAddress;

            this.RelationKind = RelationKind.Related;

            this.EnableItemIcons = true;

            ItemProperty itemTypeProperty = ItemProperty.FromString(ItemPropertyUtilities.ItemTypePropertyName);

            this.AddPerspective(itemTypeProperty);
        }

        #endregion Public Constructors
    }
}
