/*
 * Wraps a node as a topic-kind list item, named from the node's INamedProperty, and sends the
 * sidebar's preview and navigation requests for it to the controller's topic-specific methods.
 * Instances come from CreateFromNode, which yields null when the node has no usable name.
 * Launching is reported as unavailable, yet a Launch call still navigates.
 */
namespace Priberex.Merced.Outlook.Model
{
    using Priberex.Merced.Core;
    using Priberex.Merced.Outlook.Core;
    using Priberex.Merced.Outlook.Ui.Assets;
    using Priberex.Merced.Outlook.Ui.Controls.Cloud;
    using Priberex.Merced.Outlook.Ui.Core;

    public class TopicItem : Item
    {
        public TopicItem(INode relatedInfo, string topic) : base(relatedInfo, topic)
        {
        }

        /// <summary>
        /// Returns null rather than throwing when the node has no INamedProperty or its Name is
        /// null or empty, so callers must check the result before use.
        /// </summary>
        public static TopicItem CreateFromNode(INode node)
        {
            TopicItem result = null;

            var namedProperty = node.Get<INamedProperty>();

            if (namedProperty != null)
            {
                var name = namedProperty.Name;
                if (!string.IsNullOrEmpty(name))
                {
                    result = new TopicItem(node, name);
                }
            }

            return result;
        }

        public override ItemType Type
        {
            get { return ItemType.Topic; }
        }

        /// <summary>
        /// Display text is the topic name alone, with no type prefix.
        /// </summary>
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
            return false;
        }

        public override bool CanNavigate()
        {
            return true;
        }

        public override void ShowPreview(OutlookSideBarController controller, ActivatePreviewArguments arguments)
        {            
            controller.ShowTopicPreview(this, arguments);
        }

        /// <summary>
        /// CanLaunch returns false, but a direct call still opens the topic by delegating to
        /// Navigate instead of doing nothing.
        /// </summary>
        public override void Launch(OutlookSideBarController controller, ViewActivatedEventArgs arguments)
        {
            Navigate(controller, arguments);
        }

        public override void Navigate(OutlookSideBarController controller, ViewActivatedEventArgs arguments)
        {
            controller.NavigateToTopic(this, arguments);
        }

        public override System.Drawing.Image Icon
        {
            get { return Assets.ListItemTopic; }
        }

        /// <summary>
        /// No separate preview image: the preview is the same asset as the list icon.
        /// </summary>
        public override System.Drawing.Image Preview
        {
            get { return Icon; }
        }
    }
}
