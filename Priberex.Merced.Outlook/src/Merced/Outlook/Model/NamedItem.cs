/*
 * Wraps a node that has a name, but no more specific item kind, as a side-panel entry. It can be
 * previewed, and opening it by launch or by navigation starts an interactive search for its name.
 */
namespace Priberex.Merced.Outlook.Model
{
    using Priberex.Merced.Core;
    using Priberex.Merced.Outlook.Core;
    using Priberex.Merced.Outlook.Ui.Assets;
    using Priberex.Merced.Outlook.Ui.Core;

    /// <summary>
    /// A side-panel entry for a node of any other kind that has a name: it is previewed, and
    /// opening it searches for its name.
    /// </summary>
    public class NamedItem : Item
    {
        public NamedItem(INode node, string name) : base(node, name)
        {
        }

        /// <summary>
        /// Returns null when the node has no name.
        /// </summary>
        public static NamedItem CreateFromNode(INode node)
        {
            // A missing named property and a null or empty name are both treated as having no
            // name, so such a node never becomes an item.
            var namedProperty = node.Get<INamedProperty>();
            if (namedProperty == null || string.IsNullOrEmpty(namedProperty.Name))
            {
                return null;
            }
            return new NamedItem(node, namedProperty.Name);
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool CanShowPreview()
        {
            return true;
        }

        public override bool CanLaunch()
        {
            // CanLaunch reports false, yet Launch still works because it delegates to Navigate.
            return false;
        }

        public override bool CanNavigate()
        {
            return false;
        }

        public override void ShowPreview(OutlookSideBarController controller, ActivatePreviewArguments arguments)
        {
            controller.ShowNamedItemPreview(this, arguments);
        }

        public override void Launch(OutlookSideBarController controller, ViewActivatedEventArgs arguments)
        {
            Navigate(controller, arguments);
        }

        public override void Navigate(OutlookSideBarController controller, ViewActivatedEventArgs arguments)
        {
            // This kind has no view of its own to navigate to, so navigation searches for the
            // item's name with default search arguments.
            controller.SearchInteractively(Name, new SearchEventArgs());
        }

        public override System.Drawing.Image Icon
        {
            get { return Assets.ListItem; }
        }

        public override System.Drawing.Image Preview
        {
            // The preview image is simply the same list icon.
            get { return Icon; }
        }
    }
}
