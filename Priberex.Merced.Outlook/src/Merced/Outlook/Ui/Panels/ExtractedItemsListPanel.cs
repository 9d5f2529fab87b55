/*
 * Configures a list panel to show topic nodes with a direct relation, with item icons, an icon and
 * a header prefix, and adds a single perspective keyed on the item type property.
 */
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Assets;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public partial class ExtractedItemsListPanel : CustomizableListItemsPanel
    {
        private const string HEADER_PREFIX = "Extracted Items";

        public ExtractedItemsListPanel()
        {
            HeaderPrefix = HEADER_PREFIX;

            NodeKind = NodeKind.Topic;
            RelationKind = RelationKind.Direct;
            EnableItemIcons = true;

            Icon = Assets.Assets.ListOrganizations;

            ItemProperty itemTypeProperty = ItemProperty.FromString(ItemPropertyUtilities.ItemTypePropertyName);

            AddPerspective(itemTypeProperty);
        }
    }
}
