/*
 * Configures a customizable list panel for items of one node kind under a given header, with popup
 * previews, customization and sub-search turned on, icons off, and an item-type perspective added.
 */
using System.Windows.Forms;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Core;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public partial class NamedItemsPanel : CustomizableListItemsPanel
    {
        #region Private Fields

        private const string HEADER_PREFIX = "Items";

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// The literal 0 converts to the zero value of NodeKind, and the header defaults to
        /// "Items".
        /// </summary>
        public NamedItemsPanel() : this(0, HEADER_PREFIX)
        {
        }

        public NamedItemsPanel(NodeKind nodeKind, string title) : base()
        {
            this.NodeKind = nodeKind;

            this.HeaderPrefix = title;

            this.EnableItemIcons = false;

            this.EnablePopupPreviews = true;

            this.EnableCustomization = true;

            this.EnableSubSearch = true;

            ItemProperty itemTypeProperty = ItemProperty.FromString(ItemPropertyUtilities.ItemTypePropertyName);

            this.AddPerspective(itemTypeProperty);
        }

        #endregion Public Constructors
    }
}
