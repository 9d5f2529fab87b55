/*
 * Shows a calendar appointment's subject, date range, location and organizer, and lets the user
 * navigate to the organizer. ShowAppointmentDetails clears the panel, stores the item, and fills
 * the labels only when the item's node is an AppointmentNode. InitializeOrganizer hands the
 * organizer to the person action panel and requests a picture. That picture may come back at once
 * or later through PictureRequestCallback, which sets it via UiUtilities.InvokeAsync. ClearControl
 * empties the labels, hides the picture and drops the stored item; it runs before each load and
 * again after any failure.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Ui.Views;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public partial class AppointmentInfoPanel : InfoPanel
    {
        #region Constants and Fields

        /// <summary>
        /// Shown only when the appointment has an organizer; otherwise the prefix label stays
        /// empty.
        /// </summary>
        private const string SenderPrefix = "From:";
        /// <summary>
        /// Joins start and end with default formatting, so a one-hour meeting reads as the start
        /// date-time, a dash, then the end date-time.
        /// </summary>
        private const string DateFormat = "{0} - {1}";

        #endregion Constants and Fields

        #region Constructor

        public AppointmentInfoPanel()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Instance Properties

        private CalendarItem AppointmentItem { get; set; }

        private PersonItem Organizer { get; set; }

        #endregion Instance Properties

        #region Instance Methods

        public override void ClearControl()
        {
            base.ClearControl();
            personActionPanel.ClearControl();
            labelSenderPrefix.Text = string.Empty;
            labelSubject.Text = string.Empty;
            labelLocation.Text = string.Empty;
            labelDate.Text = string.Empty;
            senderPicture.Visible = false;
            AppointmentItem = null;
        }

        public void ShowAppointmentDetails(CalendarItem appointmentItem)
        {
            // Clearing happens before the null check, so even a null argument leaves the panel
            // emptied before the exception is thrown.
            ClearControl();
            if (appointmentItem == null)
            {
                throw new ArgumentNullException("appointmentItem");
            }
            try
            {
                AppointmentItem = appointmentItem;
                // For any other node type the labels stay empty and OnControlLoaded is not raised,
                // though AppointmentItem remains set.
                if (appointmentItem.Node is AppointmentNode)
                {
                    var node = (AppointmentNode)appointmentItem.Node;
                    if (!string.IsNullOrEmpty(node.Location))
                    {
                        labelLocation.Text = node.Location;
                    }
                    InitializeOrganizer(appointmentItem.Organizer);
                    labelSubject.Text = appointmentItem.Subject;
                    labelDate.Text = string.Format(DateFormat, appointmentItem.StartDate, appointmentItem.EndDate);
                    OnControlLoaded();
                }
            }
            catch (Exception exception)
            {
                // Errors are reported and swallowed, then the panel is cleared so it never shows
                // half-filled details.
                ExceptionHandler.HandleAndReport(exception);
                ClearControl();
            }
        }

        #endregion Instance Methods

        #region Event Handling

        private void OnNavigateToSender(object sender, EventArgs e)
        {
            if (AppointmentItem != null && AppointmentItem.Organizer != null)
            {
                // The source type depends on whether this panel sits inside a PreviewPanel.
                var eventArgs = new ViewActivatedEventArgs
                {
                    Source = this,
                    SourceType = Parent is PreviewPanel ? EventSourceType.PreviewInfoLabelClick : EventSourceType.InfoLabelClick,
                    ActivatedManually = true
                };
                AppointmentItem.Organizer.Navigate(SideBarController, eventArgs);
            }
        }

        #endregion Event Handling

        #region Helpers

        private void InitializeOrganizer(PersonItem organizer)
        {
            if (organizer != null)
            {
                Organizer = organizer;
                labelSenderPrefix.Text = SenderPrefix;
                personActionPanel.Controller = SideBarController;
                personActionPanel.ShowPersonDetails(organizer, true);
                senderPicture.Visible = true;
                // This may take a while, so do it asynchronously when the picture is set, if found
                Image presetImage = ItemImageUtilities.GetPersonImage(Organizer, PictureRequestCallback);
                // A picture that is available immediately is applied synchronously; otherwise the
                // callback may deliver it later.
                if (presetImage != null)
                {
                    SetPersonPicture(presetImage);
                }
            }
        }

        private void PictureRequestCallback(PersonItem personItem, Image personImage)
        {
            // Comparing against the current Organizer discards a late picture for an organizer
            // from a previously shown appointment.
            if (personImage != null && personItem == Organizer)
            {
                SafeSetPersonPicture(personImage);
            }
        }

        private void SafeSetPersonPicture(Image picture)
        {
            if (picture != null)
            {
                UiUtilities.InvokeAsync(() => SetPersonPicture(picture));
            }
        }

        private void SetPersonPicture(Image picture)
        {
            senderPicture.Image = picture;
        }

        #endregion Helpers
    }
}
