/*
 * Wraps an organisation node as a side-panel entry that the controller previews and navigates into
 * through the organisation's own view. The home page and Wikipedia links come from the node's
 * extended property and are read anew on every access. Each CanLaunch check reports whether its
 * URL exists, and the matching Launch method opens that URL with the web utilities.
 */
namespace Priberex.Merced.Outlook.Model
{
    using System;

    using Priberex.Merced.Core;
    using Priberex.Merced.Core.Query;
    using Priberex.Merced.Outlook.Core;
    using Priberex.Merced.Outlook.Ui.Assets;
    using Priberex.Merced.Outlook.Ui.Controls.Cloud;
    using Priberex.Merced.Outlook.Ui.Core;
    using Priberex.Merced.Outlook.Utilities;

    /// <summary>
    /// A side-panel entry for an organisation: previewed and navigated to in its own view; its
    /// home page and Wikipedia page open in the browser when the node carries them.
    /// </summary>
    public class OrganizationItem : Item
    {
        public OrganizationItem(INode node, string name) : base(node, name)
        {
        }

        /// <summary>
        /// Returns null when the node has no name.
        /// </summary>
        public static OrganizationItem CreateFromNode(INode node)
        {
            var namedProperty = node.Get<INamedProperty>();
            if (namedProperty == null || string.IsNullOrEmpty(namedProperty.Name))
            {
                return null;
            }
            return new OrganizationItem(node, namedProperty.Name);
        }

        public Identity OrganizationId
        {
            // The organisation's identity is the underlying node's id, so two items built from the
            // same node share it.
            get { return Node.Id; }
        }

        public bool CanLaunchHomePage()
        {
            return HomePageUrl != null;
        }

        public bool CanLaunchWikipediaPage()
        {
            return WikipediaUrl != null;
        }

        public void LaunchHomePage()
        {
            // This needs a home page URL to be present. HomePageUrl is null when the node lacks
            // one, so CanLaunchHomePage must hold before this is called; the same rule applies to
            // the Wikipedia pair.
            WebUtilities.LaunchUrl(HomePageUrl.ToString());
        }

        public void LaunchWikipediaPage()
        {
            WebUtilities.LaunchUrl(WikipediaUrl.ToString());
        }

        private Uri HomePageUrl
        {
            // Yields null when the node is null, has no extended property, or has a property with
            // no home page address; the CanLaunch checks rely on that null.
            get { return Node != null && Node.Has<IExtendedProperty>() ? Node.Get<IExtendedProperty>().HomepageUrl : null; }
        }

        private Uri WikipediaUrl
        {
            get { return Node != null && Node.Has<IExtendedProperty>() ? Node.Get<IExtendedProperty>().WikiUrl : null; }
        }

        public override ItemType Type
        {
            get { return ItemType.Organization; }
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
            // Launch is not offered, but if it is called it navigates to the organisation view
            // exactly as Navigate does.
            return false;
        }

        public override bool CanNavigate()
        {
            return true;
        }

        public override void ShowPreview(OutlookSideBarController controller, ActivatePreviewArguments arguments)
        {
            controller.ShowOrganizationPreview(this, arguments);
        }

        public override void Launch(OutlookSideBarController controller, ViewActivatedEventArgs arguments)
        {
            Navigate(controller, arguments);
        }

        public override void Navigate(OutlookSideBarController controller, ViewActivatedEventArgs arguments)
        {
            controller.NavigateToOrganization(this, arguments);
        }

        public override System.Drawing.Image Icon
        {
            get { return Assets.ListItemOrganization; }
        }

        public override System.Drawing.Image Preview
        {
            // The preview uses a fixed placeholder image rather than any picture of the
            // organisation itself.
            get { return Assets.OrganizationPlaceholder; }
        }
    }
}
