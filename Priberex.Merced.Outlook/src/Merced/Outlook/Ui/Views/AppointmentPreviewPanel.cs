/*
 * Builds the appointment flyout view: the constructor registers the designer-created child panels
 * with the flyout, and ActivateItem fills them from a CalendarItem. ApplyStyle reads the view
 * color, back color and minimized and maximized sizes from StyleManager under the
 * "AppointmentView" style name, falling back to the current values. The panel fields come from the
 * designer partial, so InitializeComponent must run before any property accessor is used.
 */
using System.Drawing;
using System.Windows.Forms;
using Redemption;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Properties;
using Priberex.Merced.Outlook.Ui.Panels;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Views
{
    /// <summary>
    /// A view that draws the view specific content in the flyout
    /// </summary>
    public partial class AppointmentPreviewPanel : PreviewPanel
    {
        /// <summary>
        /// allowPreviews only switches popup previews on the recipients and attachments lists; the
        /// other panels ignore it.
        /// </summary>
        public AppointmentPreviewPanel(bool allowPreviews)
        {
            InitializeComponent();
            this.StyleName = "AppointmentView";
            this.ViewTitle = Resources.ViewTitleMeeting;
            this.ViewIcon = Assets.Assets.ListItemAppointment;

            // Assign proper behaviour to panels
            this.RecipientsPanel.EnablePopupPreviews = allowPreviews;
            this.AttachmentsPanel.EnablePopupPreviews = allowPreviews;

            // Add panels to the flyout
            AddPanel(this.AppointmentInfoPanel);
            // AddPanel order is info, actions, preview, recipients, attachments, matching the
            // designer's top-to-bottom Y positions (0, 84, 118, 332, 422) rather than the order
            // the designer added the controls.
            AddPanel(this.AppointmentActionsPanel);
            AddPanel(this.PreviewPanel);
            AddPanel(this.RecipientsPanel);
            AddPanel(this.AttachmentsPanel);

            // Populate empty panel for enhancing performance
            this.RecipientsPanel.CreateControl();
            this.AttachmentsPanel.CreateControl();

            // Initialize panel
            this.AppointmentActionsPanel.ApplyStyle();
        }

        public override void ApplyStyle()
        {
            // Get and Set preview related style
            if (StyleManager.HasStyle(StyleName))
            {
                ViewColor = StyleManager.GetColor(StyleName, "Color", ViewColor);
                BackColor = StyleManager.GetColor(StyleName, "PreviewBackColor", BackColor);

                MinimizedSize = StyleManager.GetSize(StyleName, "PreviewMinimizedSize", MinimizedSize);
                // Only the height is scaled and the cast truncates, e.g. 321x136 with a factor of
                // 1.25 becomes 321x170.
                MinimizedSize = new Size(MinimizedSize.Width, (int)(MinimizedSize.Height * StyleManager.VerticalScalingFactor));
                // The maximized size is taken as stored, without vertical scaling.
                MaximizedSize = StyleManager.GetSize(StyleName, "PreviewMaximizedSize", MaximizedSize);
            }
        }

        // Properties

        public RecipientsPanel RecipientsPanel { get { return recipientsPanel; } }
        public AppointmentInfoPanel AppointmentInfoPanel { get { return appointmentInfoPanel; } }
        public AttachmentsPanel AttachmentsPanel { get { return attachmentsPanel; } }
        public TextPreviewPanel PreviewPanel { get { return previewPanel; } }
        public AppointmentActionsPanel AppointmentActionsPanel { get { return appointmentActionsPanel; } }

        // Views functionalities

        /// <summary>
        /// Initialize the view with the appointment's Information
        /// </summary>
        /// <param name="item"></param>
        public override void ActivateItem(Item item, Item initiatingItem)
        {
            base.ActivateItem(item, initiatingItem);

            // For any item that is not a CalendarItem, only the base activation runs and these
            // panels keep their previous content.
            CalendarItem appointmentItem = item as CalendarItem;
            if (appointmentItem != null)
            {
                AppointmentInfoPanel.ShowAppointmentDetails(appointmentItem);
                AppointmentActionsPanel.ShowAppointmentDetails(appointmentItem);
                RDOAppointmentItem rdoAppointment = appointmentItem.AppointmentItem;
                // The body preview is shown only when the underlying RDO appointment exists.
                if (rdoAppointment != null)
                {
                    this.PreviewPanel.ShowTextPreview(rdoAppointment.Body);
                }
                RecipientsPanel.InitializeAppointmentRecipients(rdoAppointment);
                AttachmentsPanel.InitializeData(OutlookUtilities.GetAppointmentAttachments(appointmentItem.AppointmentItem));
            }
        }
    }
}
