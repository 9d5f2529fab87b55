/*
 * Turns a graph node into the UI item type that matches its Kind. The two-argument overload picks
 * one of ten item classes through a switch, falls back to NamedItem for every other kind, and
 * stamps the optional base node onto the result. The one-argument overload forwards to it with no
 * base node.
 */
using Priberex.Merced.Core;

namespace Priberex.Merced.Outlook.Model
{
    public static class ItemFactory
    {
        public static Item CreateItemFromNode(INode node)
        {
            // Passes a null base node, so the returned item's BaseNode is left null.
            Item item = CreateItemFromNode(node, null);

            return item;
        }

        public static Item CreateItemFromNode(INode node, INode baseNode)
        {
            Item item = null;

            switch (node.Kind)
            {
                case NodeKind.EmailMessage:
                    item = MessageItem.CreateFromNode(node);
                    break;

                case NodeKind.EmailAppointment:
                    item = CalendarItem.CreateFromNode(node);
                    break;

                case NodeKind.EmailAttachment:
                    item = AttachmentItem.CreateFromNode(node);
                    break;

                case NodeKind.EmailConversation:
                    item = ConversationItem.CreateFromNode(node);
                    break;

                case NodeKind.Person:
                    item = PersonItem.CreateFromNode(node);
                    break;

                case NodeKind.Topic:
                    item = TopicItem.CreateFromNode(node);
                    break;

                case NodeKind.Organization:
                    item = OrganizationItem.CreateFromNode(node);
                    break;                    

                case NodeKind.Url:
                    item = LinkItem.CreateFromNode(node);
                    break;

                // Feed results (RssNode) become RSS items.
                case NodeKind.NewsMessage:
                    item = RssItem.CreateFromNode(node);
                    break;

                case NodeKind.StreetAddress:
                    item = AddressItem.CreateFromNode(node);
                    break;

                // Any kind without its own case still yields an item here, as a NamedItem, rather
                // than null.
                default:
                    item = NamedItem.CreateFromNode(node);
                    break;
            }

            // Guards against a null result from CreateFromNode, in which case null is returned as
            // is and no base node is set.
            if (item != null)
            {
                item.BaseNode = baseNode;
            }

            return item;
        }
    }
}
