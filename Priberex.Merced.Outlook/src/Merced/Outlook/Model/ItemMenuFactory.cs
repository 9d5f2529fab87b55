/*
 * Builds WinForms context menus for an item according to its node kind, and wires each menu entry
 * to a handler that acts on that item. CreateContextMenuForItem packs the item, the initiating
 * item and the source panel into one ContextMenuCommandState and picks a builder for the kind.
 * Each builder adds entries through AddMenuCommand, which stores that shared state in every
 * entry's Tag. When an entry is clicked, its handler reads the state back from the Tag and calls
 * the matching action on the item. Launch and navigation actions also get activation arguments
 * built from the source panel. A menu that ends up with no entries is returned as null.
 */
using System;
using System.Windows.Forms;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Commands.Feedback;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Ui;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Outlook.Core;

namespace Priberex.Merced.Outlook.Model
{
    /// <summary>
    /// Keeps no per-menu fields; everything a click needs travels in the ContextMenuCommandState
    /// attached to the clicked entry.
    /// </summary>
    public class ItemMenuFactory
    {
        #region Constants

        private const int MenuButtonWidth = 200;
        private const int MenuButtonHeight = 22;
        private const int MenuSeparatorHeight = 6;

        #endregion

        #region Private Methods

        /// <summary>
        /// Every click handler below starts the same way: it casts sender to ToolStripItem and its
        /// Tag to ContextMenuCommandState, relying on AddMenuCommand having set that Tag. Here both
        /// Launch and PrepareActivationArguments dereference Source, so this entry needs a menu
        /// built with a source panel.
        /// </summary>
        private void OnOpenItem(object sender, EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;

            commandState.Item.Launch(commandState.Source.SideBarController, PrepareActivationArguments(commandState));
        }


        /// <summary>
        /// Same as OnOpenItem but calls Navigate, which takes the item into the sidebar through the
        /// source panel's SideBarController instead of launching it.
        /// </summary>
        private void OnViewItem(object sender, EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;

            commandState.Item.Navigate(commandState.Source.SideBarController, PrepareActivationArguments(commandState));
        }

        /// <summary>
        /// The entry is added for every message, so a click does nothing when the item is not a
        /// MessageItem or has no Sender; otherwise the sender item is navigated to with the same
        /// activation arguments.
        /// </summary>
        private void OnViewMessageSender(object sender, EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;
            MessageItem messageItem = commandState.Item as MessageItem;

            if (messageItem != null && messageItem.Sender != null)
            {
                messageItem.Sender.Navigate(commandState.Source.SideBarController, PrepareActivationArguments(commandState));
            }
        }

        /// <summary>
        /// Reply, reply-all and forward each cast to MessageItem and silently ignore any other item
        /// type.
        /// </summary>
        private void OnReplyMessage(object sender, EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;
            MessageItem messageItem = commandState.Item as MessageItem;

            if (messageItem != null)
            {
                messageItem.Reply();
            }
        }

        private void OnReplyAllMessage(object sender, EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;
            MessageItem messageItem = commandState.Item as MessageItem;

            if (messageItem != null)
            {
                messageItem.ReplyAll();
            }
        }

        private void OnForwardMessage(object sender, EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;
            MessageItem messageItem = commandState.Item as MessageItem;

            if (messageItem != null)
            {
                messageItem.Forward();
            }
        }

        /// <summary>
        /// The initiating item comes from the source view's CurrentItem at click time, not from
        /// state.InitiatingItem, which was only used to decide whether the entry is shown. The pair
        /// is reported as Negative feedback.
        /// </summary>
        private void OnMarkAsUnrelated(object sender, EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;
            Item initiatingItem = commandState.Source.View.CurrentItem;
            Item wrongItem = commandState.Item;

            if (initiatingItem != null && wrongItem != null)
            {
                ReportFeedbackCommand command = new ReportFeedbackCommand(initiatingItem, wrongItem, FeedbackStatus.Negative,
                                                                          MercedAddIn.Context);
                command.Execute();
            }
        }

        /// <summary>
        /// The three DumpRelevanceInfo handlers differ only in their two flags: wrong passes
        /// (false, false), right passes (true, false) and report passes (false, true). Each runs
        /// only when the clicked item and the view's current item are both MessageItems.
        /// </summary>
        private void OnDumpRelevanceInfoWrong(object sender, EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;

            MessageItem wrongItem = commandState.Item as MessageItem;
            DataPanel source = commandState.Source;
            if ((wrongItem != null) && (source != null) && (source.View != null) &&
                (source.View.CurrentItem != null) && ((source.View.CurrentItem) is MessageItem))
            {
                MessageItem currentItem = (source.View.CurrentItem) as MessageItem;
                QueryUtilities.DumpRelevanceInfo(currentItem, wrongItem, false, false);
            }
        }

        private void OnDumpRelevanceInfoRight(object sender, EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;

            MessageItem rightItem = commandState.Item as MessageItem;
            DataPanel source = commandState.Source;
            if ((rightItem != null) && (source != null) && (source.View != null) &&
                (source.View.CurrentItem != null) && ((source.View.CurrentItem) is MessageItem))
            {
                MessageItem currentItem = (source.View.CurrentItem) as MessageItem;
                QueryUtilities.DumpRelevanceInfo(currentItem, rightItem, true, false);

            }
        }

        private void OnDumpRelevanceInfoReport(object sender, EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;

            MessageItem rightItem = commandState.Item as MessageItem;
            DataPanel source = commandState.Source;
            if ((rightItem != null) && (source != null) && (source.View != null) &&
                (source.View.CurrentItem != null) && ((source.View.CurrentItem) is MessageItem))
            {
                MessageItem currentItem = (source.View.CurrentItem) as MessageItem;
                QueryUtilities.DumpRelevanceInfo(currentItem, rightItem, false, true);
            }
        }

        /// <summary>
        /// Attachment handlers cast to AttachmentItem and do nothing for any other item.
        /// </summary>
        private void OnSaveAttachment(object sender, System.EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;
            AttachmentItem attachmentItem = commandState.Item as AttachmentItem;

            if (attachmentItem != null)
            {
                attachmentItem.SaveAs();
            }
        }

        private void OnForwardAttachment(object sender, System.EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;
            AttachmentItem attachmentItem = commandState.Item as AttachmentItem;

            if (attachmentItem != null)
            {
                attachmentItem.Forward();
            }
        }

        /// <summary>
        /// Person handlers cast to PersonItem and are a no-op otherwise. Whether each entry exists
        /// at all was decided at build time by the matching Can… check in
        /// CreateContextMenuForPerson.
        /// </summary>
        private void OnSendEmailToPerson(object sender, EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;
            PersonItem personItem = commandState.Item as PersonItem;

            if (personItem != null)
            {
                personItem.SendEmail();
            }
        }

        private void OnAddPersonToContacts(object sender, EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;
            PersonItem personItem = commandState.Item as PersonItem;

            if (personItem != null)
            {
                personItem.AddToContacts();
            }
        }

        private void OnEditPersonInContacts(object sender, EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;
            PersonItem personItem = commandState.Item as PersonItem;

            if (personItem != null)
            {
                personItem.EditInContacts();
            }
        }

        private void OnScheduleAppointmentWithPerson(object sender, EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;
            PersonItem personItem = commandState.Item as PersonItem;

            if (personItem != null)
            {
                personItem.ScheduleAppointment();
            }
        }


       



        /// <summary>
        /// Organization handlers follow the same pattern; their entries appear only when
        /// CanLaunchHomePage or CanLaunchWikipediaPage allowed them at build time.
        /// </summary>
        private void OnLaunchOrganizationHomePage(object sender, EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;
            OrganizationItem organizationItem = commandState.Item as OrganizationItem;

            if (organizationItem != null)
            {
                organizationItem.LaunchHomePage();
            }
        }

        private void OnLaunchOrganizationWikipediaPage(object sender, EventArgs e)
        {
            ToolStripItem menuItem = sender as ToolStripItem;
            ContextMenuCommandState commandState = menuItem.Tag as ContextMenuCommandState;
            OrganizationItem organizationItem = commandState.Item as OrganizationItem;

            if (organizationItem != null)
            {
                organizationItem.LaunchWikipediaPage();
            }
        }
       
        #endregion

        #region Helper Methods

        /// <summary>
        /// Marks where the activation came from. If the source panel sits directly in a
        /// PreviewPanel, SourceType is PreviewContextMenu; otherwise it is ContextMenu. Source must
        /// be non-null, since its Parent is read.
        /// </summary>
        private static ViewActivatedEventArgs PrepareActivationArguments(ContextMenuCommandState state)
        {
            DataPanel source = state.Source;

            ViewActivatedEventArgs e = new ViewActivatedEventArgs
                {
                    Source = source,
                    SourceType = source.Parent is PreviewPanel ? EventSourceType.PreviewContextMenu : EventSourceType.ContextMenu
                };

            return e;
        }

        /// <summary>
        /// Passes null for both the initiating item and the source panel, so the state carries only
        /// the item.
        /// </summary>
        public ContextMenuStrip CreateContextMenuForItem(Item item)
        {
            return CreateContextMenuForItem(item, null, null);
        }

        public ContextMenuStrip CreateContextMenuForItem(Item item, Item initiatingItem, DataPanel source)
        {
            ContextMenuStrip menu = null;

            ContextMenuCommandState state = new ContextMenuCommandState
                {
                    Item = item,
                    InitiatingItem = initiatingItem,
                    Source = source
                };

            // Kinds not listed fall to the generic menu, which offers only Open and View, each
            // gated by the item's own CanLaunch and CanNavigate.
            switch(item.Node.Kind)
            {
                case NodeKind.EmailMessage:
                    menu = CreateContextMenuForMessage(state);
                    break;
                case NodeKind.EmailAppointment:
                    menu = CreateContextMenuForAppointment(state);
                    break;
                case NodeKind.EmailAttachment:
                    menu = CreateContextMenuForAttachment(state);
                    break;
                case NodeKind.EmailConversation:
                    menu = CreateContextMenuForConversation(state);
                    break;
                case NodeKind.Person:
                    menu = CreateContextMenuForPerson(state);
                    break;
                case NodeKind.Organization:
                    menu = CreateContextMenuForOrganization(state);
                    break;
                case NodeKind.Url:
                    menu = CreateContextMenuForLink(state);
                    break;
                default:
                    menu = CreateGenericContextMenu(state);
                    break;
            }

            // Builders can produce an empty menu. Examples are a generic item that can neither
            // launch nor navigate, or a Person or Organization node whose item is not the expected
            // subclass. Callers get null instead of an empty strip and must handle it.
            if (menu.Items.Count == 0)
            {
                menu = null;
            }

            return menu;
        }

        /// <summary>
        /// One instance is created per built menu and shared, through Tag, by all of that menu's
        /// entries.
        /// </summary>
        private class ContextMenuCommandState
        {
            public Item Item { get; set; }
            public Item InitiatingItem { get; set; }
            public DataPanel Source { get; set; }
        }

        #endregion

        #region Menu Generation

        private ContextMenuStrip CreateGenericContextMenu(ContextMenuCommandState state)
        {
            ContextMenuStrip menu = new ContextMenuStrip();

            // CanLaunch and CanNavigate are passed as method groups to IsCommandEnabledHandler and
            // are called once, while the menu is built.
            AddMenuCommand(state.Item.CanLaunch, menu, "Open", state, OnOpenItem);
            AddMenuCommand(state.Item.CanNavigate, menu, "View", state, OnViewItem);

            return menu;
        }

        private ContextMenuStrip CreateContextMenuForMessage(ContextMenuCommandState state)
        {
            ContextMenuStrip menu = new ContextMenuStrip();

            AddMenuCommand(menu, "View Message in Sidebar", state, OnViewItem);
            AddMenuCommand(menu, "View Sender in Sidebar", state, OnViewMessageSender);
            AddMenuSeparator(menu);

            AddMenuCommand(menu, "Open Message", state, OnOpenItem);
            AddMenuCommand(menu, "Reply", state, OnReplyMessage);
            AddMenuCommand(menu, "Reply to All", state, OnReplyAllMessage);
            AddMenuCommand(menu, "Forward", state, OnForwardMessage);

            // The check is evaluated once and captured, so the separator and the feedback entry
            // are shown or hidden together.
            bool showMarkAsUnrelatedMenuItem = ReportFeedbackCommand.IsEnabled(state.InitiatingItem, state.Item);
            AddMenuSeparator(() => showMarkAsUnrelatedMenuItem, menu);
            AddMenuCommand(() => showMarkAsUnrelatedMenuItem, menu, Resources.FeedbackMarkAsUnrelated, state, OnMarkAsUnrelated);

            // Add DEBUG entries below
            if (MercedAddIn.Context.OptionsManager.EnableDebugUi)
            {
                // These entries are added only when the EnableDebugUi option is on, and the option
                // is read anew each time a message menu is built.
                AddMenuSeparator(menu);
                AddMenuCommand(menu, "Get/send detailed report...", state, OnDumpRelevanceInfoReport);
                
                AddMenuSeparator(menu);

                AddMenuCommand(menu, "Tag as right...", state,
                               OnDumpRelevanceInfoRight);
                AddMenuCommand(menu, "Tag as wrong...", state,
                               OnDumpRelevanceInfoWrong);
            }

            return menu;
        }

        private ContextMenuStrip CreateContextMenuForAppointment(ContextMenuCommandState state)
        {
            ContextMenuStrip menu = new ContextMenuStrip();

            AddMenuCommand(menu, "Open Appointment", state, OnOpenItem);

            return menu;
        }

        private ContextMenuStrip CreateContextMenuForAttachment(ContextMenuCommandState state)
        {
            ContextMenuStrip menu = new ContextMenuStrip();

            AddMenuCommand(menu, "Open Attachment", state, OnOpenItem);
            AddMenuCommand(menu, "View Attachment in Sidebar", state, OnViewItem);
            AddMenuSeparator(menu);

            AddMenuCommand(menu, "Save As...", state, OnSaveAttachment);
            AddMenuSeparator(menu);

            AddMenuCommand(menu, "Forward", state, OnForwardAttachment);

            return menu;
        }

        private ContextMenuStrip CreateContextMenuForConversation(ContextMenuCommandState state)
        {
            ContextMenuStrip menu = new ContextMenuStrip();

            AddMenuCommand(menu, "View Conversation in Sidebar", state, OnViewItem);
           
            return menu;
        }

        private ContextMenuStrip CreateContextMenuForPerson(ContextMenuCommandState state)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            // If the node says Person but the item is not a PersonItem, no entries are added and
            // CreateContextMenuForItem returns null.
            PersonItem personItem = state.Item as PersonItem;

            if (personItem != null)
            {
                AddMenuCommand(menu, "View Person in Sidebar", state, OnViewItem);
                AddMenuSeparator(menu);

                AddMenuCommand(personItem.CanSendEmail, menu, "Send Email", state, OnSendEmailToPerson);
                AddMenuCommand(personItem.CanScheduleAppointment, menu, "Schedule Appointment", state, OnScheduleAppointmentWithPerson);
                AddMenuCommand(personItem.CanAddToContacts, menu, "Add to Contacts", state, OnAddPersonToContacts);
                AddMenuCommand(personItem.CanEditInContacts, menu, "Edit Contact Information", state, OnEditPersonInContacts);
            }

            return menu;
        }

        private ContextMenuStrip CreateContextMenuForOrganization(ContextMenuCommandState state)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            // As with persons, a non-OrganizationItem leaves the menu empty.
            OrganizationItem organizationItem = state.Item as OrganizationItem;

            if (organizationItem != null)
            {
                AddMenuCommand(menu, "View Organization in Sidebar", state, OnViewItem);
                AddMenuSeparator(menu);

                AddMenuCommand(organizationItem.CanLaunchHomePage, menu, "View Home Page", state, OnLaunchOrganizationHomePage);
                AddMenuCommand(organizationItem.CanLaunchWikipediaPage, menu, "View Wikipedia Page", state, OnLaunchOrganizationWikipediaPage);
            }

            return menu;
        }


        private ContextMenuStrip CreateContextMenuForLink(ContextMenuCommandState state)
        {
            ContextMenuStrip menu = new ContextMenuStrip();

            AddMenuCommand(menu, "Open Link", state, OnOpenItem);

            return menu;
        }

        #endregion

        #region Menu Helpers

        /// <summary>
        /// Lets a builder pass an enablement check as a method group or a lambda. The check runs
        /// immediately, not when the menu opens.
        /// </summary>
        private delegate bool IsCommandEnabledHandler();

        private static void AddMenuCommand(IsCommandEnabledHandler isEnabled, ContextMenuStrip menu, string commandName, ContextMenuCommandState commandState, EventHandler eventHandler)
        {
            // Because the check runs only at build time, a menu kept and reopened later still
            // shows the entries decided then.
            if (isEnabled())
            {
                AddMenuCommand(menu, commandName, commandState, eventHandler);
            }
        }

        private static void AddMenuCommand(ContextMenuStrip menu, string commandName, ContextMenuCommandState commandState, EventHandler eventHandler)
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem
                {
                    Text = commandName
                };

            // Subscribing eventHandler.Invoke makes the click call the given handler with the
            // clicked entry as sender.
            menuItem.Click += eventHandler.Invoke;
            // The Tag is the only link from the entry back to its item and source; every handler
            // reads it.
            menuItem.Tag = commandState;

            menu.Items.Add(menuItem);
        }

        private static void AddMenuSeparator(IsCommandEnabledHandler isEnabled, ContextMenuStrip menu)
        {
            if (isEnabled())
            {
                AddMenuSeparator(menu);
            }
        }

        private static void AddMenuSeparator(ContextMenuStrip menu)
        {
            ToolStripSeparator separator = new ToolStripSeparator();

            menu.Items.Add(separator);
        }

        #endregion
    }
}
