/*
 * Fills a conversation summary panel from a ConversationItem. ShowConversationDetails clears the
 * panel, stores the item and hands off to helpers that write the subject, counts, initiator,
 * last-message time and duration into the designer-created labels. The Initiator property is
 * shared by the picture callback, the navigation handler and ClearControl, so a late picture is
 * applied only if it still belongs to the person shown. With no social network user signed in, the
 * picture slot shows a not-connected placeholder with a tooltip that SetPersonPicture removes.
 */
using System;
using System.Drawing;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    /// <summary>
    /// Shows a summary of a conversation: subject, initiator, message and participant counts, last message time and duration.
    /// </summary>
    public partial class ConversationInfoPanel : InfoPanel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConversationInfoPanel"/> class.
        /// </summary>
        public ConversationInfoPanel()
        {
            Initiator = null;
            ConversationItem = null;
            InitializeComponent();
            SubscribeToEvents();
        }

        private void SubscribeToEvents()
        {
        }

        /// <summary>
        /// Clears the content of the control.
        /// </summary>
        public override void ClearControl()
        {
            base.ClearControl();

            Initiator = null;
            personActionPanel.ClearControl();
            labelInfo.Text = string.Empty;
            labelSubject.Text = string.Empty;
            labelLastMessage.Text = string.Empty;
            labelDuration.Text = string.Empty;
            senderPicture.Visible = false;
            // When neither social network manager reports a logged-in user, the slot gets the
            // not-connected image and tooltip. Otherwise it gets the plain placeholder, which also
            // drops any such tooltip.
            if (!Context.FacebookManager.IsUserLoggedIn && !Context.LinkedInManager.IsUserLoggedIn)
            {
                SetNotConnectedPicture();
            }
            else
            {
                SetPersonPicture(Assets.Assets.PicturePlaceholderSmall);
            }
        }

        private ConversationItem ConversationItem { get; set; }

        private PersonItem Initiator { get; set; }

        /// <summary>
        /// Shows details of the conversation in the control.
        /// </summary>
        public void ShowConversationDetails(ConversationItem conversationItem)
        {
            // Clearing happens before the null check. A null argument therefore leaves the panel
            // empty, and the ArgumentNullException reaches the caller because it is thrown outside
            // the try block.
            ClearControl();

            ConversationItem = conversationItem;

            if (ConversationItem == null)
            {
                throw new ArgumentNullException("conversationItem");
            }

            try
            {
                // Any exception from filling the labels or from OnControlLoaded is reported, and
                // the panel is cleared again so partial details do not stay on screen.
                // OnControlLoaded runs only when filling succeeded.
                InitializeConversationInfo();
                OnControlLoaded();
            }
            catch (Exception ex)
            {
                Utilities.ExceptionHandler.HandleAndReport(ex);
                ClearControl();
            }
        }

        private void InitializeConversationInfo()
        {
            labelSubject.Text = ConversationItem.ConversationSubject;

            long messageCount = ConversationItem.MessageCount;
            long peopleCount = ConversationItem.ParticipantCount;
            DateTime firstMessageDate = ConversationItem.StartedOn;
            DateTime lastMessageDate = ConversationItem.FinishedOn;
            PersonItem initiator = ConversationItem.Initiator;

            // For 12 messages and 4 participants this reads "12 emails, 4 people".
            labelInfo.Text = string.Format("{0} emails, {1} people", messageCount, peopleCount);

            InitializeInitiator(initiator);
            InitializeTimeSinceLastMessage(lastMessageDate);
            InitializeDuration(firstMessageDate, lastMessageDate);
        }

        private void InitializeInitiator(PersonItem initiator)
        {
            if (initiator != null)
            {
                Initiator = initiator;

                string name = initiator.Name;
                if (string.IsNullOrEmpty(name))
                {
                    name = initiator.Address;
                }

                personActionPanel.Controller = SideBarController;
                // The second argument is true only when this panel's direct parent is a
                // PreviewPanel.
                personActionPanel.ShowPersonDetails(initiator, Parent is PreviewPanel);

                senderPicture.Visible = true;
                // A null result keeps the placeholder. PictureRequestCallback is handed over so
                // that a picture supplied through it can still be shown.
                Image personImage =
                    ItemImageUtilities.GetPersonImage(
                        Initiator,
                        PictureRequestCallback);

                if (personImage != null)
                {
                    SetPersonPicture(personImage);
                }
            }
        }

        private void InitializeDuration(DateTime startDate, DateTime endDate)
        {
            string durationString = Utilities.GenericUtilities.DurationToString(startDate, endDate);
            // When the helper returns null or empty, the label keeps the empty text that
            // ClearControl gave it; the last-message label below follows the same rule.
            if (!string.IsNullOrEmpty(durationString))
            {
                labelDuration.Text = string.Format("Duration: {0}", durationString);
            }
        }

        private void InitializeTimeSinceLastMessage(DateTime lastMessageDate)
        {
            string timeSinceLastMessageString = GenericUtilities.RelativeDateToString(lastMessageDate);
            if (!string.IsNullOrEmpty(timeSinceLastMessageString))
            {
                labelLastMessage.Text = string.Format("Last message: {0}", timeSinceLastMessageString);
            }
        }

        private void PictureRequestCallback(PersonItem personItem, Image personImage)
        {
            // Drops pictures that are null or belong to a person other than the current Initiator,
            // for example after ClearControl has reset it to null or another conversation has been
            // shown.
            if (personImage != null && personItem == Initiator)
            {
                SafeSetPersonPicture(personImage);
            }
        }

        private void SafeSetPersonPicture(Image picture)
        {
            if (picture != null)
            {
                // Hands the update to UiUtilities.InvokeAsync rather than setting the image inside
                // the callback.
                UiUtilities.InvokeAsync(
                    () =>
                        {
                            SetPersonPicture(picture);
                        });
            }
        }

        private void SetPersonPicture(Image picture)
        {
            senderPicture.Image = picture;
            // Disposing and clearing the tooltip removes the not-connected hint set by
            // SetNotConnectedPicture, so it does not stay on a real picture or on the plain
            // placeholder.
            if (senderPicture.RichToolTip != null)
            {
                senderPicture.RichToolTip.Dispose();
                senderPicture.RichToolTip = null;
            }
        }

        private void SetNotConnectedPicture()
        {
            senderPicture.Image = Assets.Assets.PicturePlaceholderSmallNotConnected;
            senderPicture.RichToolTip = SocialMediaToolTip.CreateRichTooltip(SideBarController);
        }

        void OnNavigateToInitiator(object sender, EventArgs e)
        {
            // Without an initiator the click does nothing. The source type records whether the
            // click came from a panel inside a PreviewPanel or from a regular info label.
            if (Initiator != null)
            {
                var args = new ViewActivatedEventArgs
                        {
                            Source = this,
                            SourceType = Parent is PreviewPanel ? EventSourceType.PreviewInfoLabelClick : EventSourceType.InfoLabelClick
                        };

                SideBarController.NavigateToPerson(Initiator, args);
            }
        }

        private void OnGetPhotos(object sender, EventArgs e)
        {
            // Shows the login dialog modally. Once it closes and either manager reports a
            // signed-in user, the not-connected picture and tooltip are swapped for the plain
            // placeholder.
            var socialNetworkLogin = new SocialNetworkLogin(Context);
            socialNetworkLogin.ShowDialog(this);

            if ((Context.FacebookManager != null && Context.FacebookManager.IsUserLoggedIn) || (Context.LinkedInManager != null && Context.LinkedInManager.IsUserLoggedIn))
            {
                SetPersonPicture(Assets.Assets.PicturePlaceholderSmall);
            }
        }
    }

}
