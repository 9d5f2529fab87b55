/*
 * Wraps an address string as a sidebar item that can be previewed as an embedded map and launched
 * as a map link in the browser. CreateFromNode pulls the address out of a node, either from an
 * AddressNode or from the node's named property, and returns null when neither gives a non-empty
 * address. The stored address feeds the map link, the iframe HTML for the preview, the display
 * text and the item's Key. Launching, through Launch or the controller-facing Launch and Navigate
 * overrides, opens the map link and then raises an item-launched event.
 */
using System.Drawing;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Ui.Core;

namespace Priberex.Merced.Outlook.Model
{
    #region AddressItem

    /// <summary>
    /// An implementation of Items that represents an address.
    /// </summary>
    public class AddressItem : Item
    {
        #region Constants

        private const string GoogleMapsLinkTemplate = "http://maps.google.com/maps?q={0}";

        #endregion

        #region Member Variables

        /// <summary>
        /// Set once in the constructor; CreateFromNode passes only non-empty values, but the public
        /// constructor accepts any string.
        /// </summary>
        private string _address;

        #endregion

        #region Constructors

        public AddressItem(INode relatedInfo, string address) : base(relatedInfo)
        {
            _address = address;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Returns null when the node has no named property (nor is an AddressNode) or the name is
        /// empty. Callers must check for null.
        /// </summary>
        public static AddressItem CreateFromNode(INode node)
        {
            AddressItem addressItem = null;
            INamedProperty namedProperty = node.Get<INamedProperty>();
            // An AddressNode (the debug view's addresses) holds its address with no named property.
            AddressNode addressNode = node as AddressNode;
            if (namedProperty != null || addressNode != null)
            {
                // The AddressNode's own address wins over the named property, so for a node that
                // is both, GetAddress is used and Name is ignored; an empty result leaves
                // addressItem null.
                string address = addressNode != null ? addressNode.GetAddress() : namedProperty.Name;
                if (!string.IsNullOrEmpty(address))
                {
                    addressItem = new AddressItem(node, address);
                }
            }

            return addressItem;
        }

        #endregion
        #region Properties

        public string GetAddress()
        {
            return _address;
        }

        public string GetMapLink()
        {
            // UrlEncode turns the address into a query value, so "1 Main St" goes into the q
            // parameter as "1+Main+St".
            return string.Format(GoogleMapsLinkTemplate, System.Web.HttpUtility.UrlEncode(GetAddress()));
        }

        public string GetMapHtml(Size mapSize, int frameBorderSize)
        {
            // The iframe is 2 pixels smaller than mapSize in each dimension; a 300x200 size gives
            // a 298x198 frame. The &amp; entities are needed because the URL sits inside an HTML
            // attribute.
            string html = "<html><head><style type=\"text/css\">iframe { position:absolute; left:0px; top:0px; }</style></head><body><" +
                @"iframe width=""" + (mapSize.Width - 2) + @""" height=""" + (mapSize.Height - 2) + @""" frameborder=""" + frameBorderSize + @""" scrolling=""no"" marginheight=""0"" marginwidth=""0"" src=""" +
                string.Format(@"http://maps.google.com/maps?q={0}&amp;ie=UTF8&amp;z=14&amp;iwloc=A&amp;output=embed", System.Web.HttpUtility.UrlEncode(GetAddress())) +
                @"""></iframe></body></html>";

            return html;
        }

        public override string ToString()
        {
            return GetAddress();
        }

        public void Launch()
        {
            WebUtilities.LaunchUrl(GetMapLink());
            // The event is raised only after LaunchUrl returns, so a throw from LaunchUrl skips
            // the notification.
            Context.EventDispatcher.NotifyItemLaunched( new ItemLaunchedEventArgs( this ) );
        }

        #endregion
        #region IInformationNode Overrides

        public override bool CanShowPreview()
        {
            return true;
        }

        public override bool CanLaunch()
        {
            return true;
        }

        public override bool CanNavigate ()
        {
	        return false;	
        }

        public override void ShowPreview(OutlookSideBarController controller, ActivatePreviewArguments arguments)
        {
            controller.ShowMapPreview(this, arguments);
        }

        public override void Launch(OutlookSideBarController controller, ViewActivatedEventArgs arguments)
        {
            // Both controller-facing entry points end in the parameterless Launch: this one
            // forwards to Navigate, which calls Launch(), and neither uses the controller or the
            // arguments.
            Navigate (controller, arguments);
        }

        public override void Navigate(OutlookSideBarController controller, ViewActivatedEventArgs arguments)
        {
            Launch();
        }

        public override Image Icon
        {
            get { return Assets.ListItemAddress; }
        }

        public override string Key
        {
            // The key is the address text itself, so two items built for the same address share a
            // key.
            get { return GetAddress(); }
        }

        public override Image Preview
        {
            get { return Assets.ListItemAddressMedium; }
        }

        #endregion
    }
	#endregion
}
