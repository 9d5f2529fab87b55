/*
 * Wraps a Redemption appointment as a sidebar list item. It copies the entry id and subject from
 * the RDO item, and the start, end and organizer from an AppointmentNode, when constructed.
 * CreateFromNode resolves the RDO item by entry id. Launch and Navigate both open the appointment
 * in Outlook. The property methods feed columns and grouping, and Dispose releases the COM object.
 */
using System;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Ui.Core;
using Redemption;
using Priberex.Merced.Outlook.Utilities;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Ui.Assets;
using System.Drawing;
using Priberex.Merced.Utilities;
using System.Runtime.InteropServices;
namespace Priberex.Merced.Outlook.Model
{

    public class CalendarItem : Item
    {
        private RDOAppointmentItem _appointmentItem;
        private string _entryId;
        private string _subject;
        private DateTime _startDate;
        private DateTime _endDate;
        private PersonItem _organizer;
        /// <summary>
        /// Values are copied once, here. When the node is not an AppointmentNode, the dates stay
        /// DateTime.MinValue and Organizer stays null.
        /// </summary>
        public CalendarItem(INode node, RDOAppointmentItem appointmentItem)
            :base(node)
        {
            _appointmentItem = appointmentItem;
            _entryId = appointmentItem.EntryID;
            _subject = appointmentItem.Subject;
            if (node is AppointmentNode)
            {
                AppointmentNode appointmentNode = (AppointmentNode)node;
                _startDate = appointmentNode.Start;
                _endDate = appointmentNode.End;
                // The node's Organizer value is passed for two arguments, and an empty string for
                // the last.
                _organizer = PersonItem.Create(null, appointmentNode.Organizer, appointmentNode.Organizer, "");
            }
        }

        /// <summary>
        /// Returns null for nodes that are not AppointmentNode or whose entry id does not resolve
        /// to an appointment.
        /// </summary>
        public static CalendarItem CreateFromNode(INode node)
        {
            CalendarItem calendarItem = null;
            if (node is AppointmentNode)
            {
                AppointmentNode appointmentNode = (AppointmentNode)node;
                string entryId = appointmentNode.EntryId;
                RDOAppointmentItem appointmentItem = OutlookUtilities.GetAppointmentItemFromEntryId(entryId);
                if (appointmentItem != null)
                {
                    calendarItem = new CalendarItem(node, appointmentItem);
                }
            }
            return calendarItem;
        }
        public RDOAppointmentItem AppointmentItem
        {
            get
            {
                // Checked before every access, so the wrapper is not used after Dispose.
                CheckDisposed();
                return _appointmentItem;
            }
        }
        /// <summary>
        /// Shows the appointment non-modally. The launched event is raised even when no item is
        /// present. Errors are reported and shown in a message box instead of propagating.
        /// </summary>
        public void Launch()
        {
            try
            {
                RDOAppointmentItem appointmentItem = AppointmentItem;
                if (appointmentItem != null)
                {
                    appointmentItem.Display(false);
                }
                Context.EventDispatcher.NotifyItemLaunched(new Priberex.Merced.Outlook.Core.ItemLaunchedEventArgs(this));
            }
            catch (Exception e)
            {
                ExceptionHandler.HandleAndReport(e);
                MessageBox.Show("Cannot launch appointment.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public string EntryId
        {
            get { return _entryId; }
        }
        public string Subject
        {
            get { return _subject; }
        }
        public DateTime StartDate
        {
            get { return _startDate; }
        }
        public DateTime EndDate
        {
            get { return _endDate; }
        }
        public PersonItem Organizer
        {
            get { return _organizer; }
        }
        public override string ToString()
        {
            return Subject;
        }

        public override bool CanShowPreview()
        {
            return true;
        }
        public override bool CanLaunch()
        {
            return true;
        }
        public override bool CanNavigate()
        {
            return false;
        }
        public override void ShowPreview(OutlookSideBarController controller, Priberex.Merced.Outlook.Core.ActivatePreviewArguments arguments)
        {
            controller.ShowAppointmentPreview(this, arguments);
        }
        /// <summary>
        /// Launch and Navigate both end in the parameterless Launch, even though CanNavigate
        /// returns false.
        /// </summary>
        public override void Launch(OutlookSideBarController controller, Priberex.Merced.Outlook.Core.ViewActivatedEventArgs arguments)
        {
            Navigate(controller, arguments);
        }
        public override void Navigate(OutlookSideBarController controller, Priberex.Merced.Outlook.Core.ViewActivatedEventArgs arguments)
        {
            Launch();
        }
        /// <summary>
        /// Starts from the base value and overrides only the name, date and sender. If there is no
        /// organizer, the sender keeps the base value.
        /// </summary>
        public override Object GetPropertyValue(ItemProperty property)
        {
            object value = base.GetPropertyValue(property);
            if (property.Name == ItemPropertyUtilities.NamePropertyName)
            {
                value = Name;
            }
            else if (property.Name == ItemPropertyUtilities.DateTimePropertyName)
            {
                value = StartDate;
            }
            else if (property.Name == ItemPropertyUtilities.SenderPropertyName)
            {
                if (Organizer != null)
                    value = Organizer.Name;
            }
            return value;
        }
        /// <summary>
        /// Unlike GetPropertyValue, properties not listed here give an empty string. The date uses
        /// the current culture's short date and time formats.
        /// </summary>
        public override String GetPropertyDisplayValue(ItemProperty property)
        {
            String value = String.Empty;

            if (property.Name == ItemPropertyUtilities.NamePropertyName)
            {
                value = Name;
            }
            else if (property.Name == ItemPropertyUtilities.DateTimePropertyName)
            {
                value = StartDate.ToShortDateString() + " " + StartDate.ToShortTimeString();
            }
            else if (property.Name == ItemPropertyUtilities.SenderPropertyName)
            {
                if (Organizer != null)
                    value = Organizer.Name;
            }
            return value;
        }
        /// <summary>
        /// A non-empty base group name takes precedence. Only otherwise is the group taken from the
        /// relative start date or the organizer's name.
        /// </summary>
        public override string GetGroupName(ItemProperty property)
        {
            string groupName = base.GetGroupName(property);
            if(String.IsNullOrEmpty(groupName))
            {
                if (property.Name == ItemPropertyUtilities.DateTimePropertyName)
                {
                    groupName = DateUtilities.DateAsRelative(StartDate);
                }
                else if (property.Name == ItemPropertyUtilities.SenderPropertyName)
                {
                    if (Organizer != null)
                        groupName = Organizer.Name;
                }
            }
            return groupName;
        }
        public override Image Icon
        {
            get
            {
                return Assets.ListItemAppointment;
            }
        }

        public override string Key
        {
            get { return EntryId; }
        }

        public override Image Preview
        {
            get
            {
                return Assets.ListItemAppointmentMedium;
            }
        }

        /// <summary>
        /// The base is disposed first. The reference is set to null after release so a second
        /// Dispose does not release the COM object again.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);

            if (_appointmentItem != null)
            {
                ComUtilities.ReleaseComObject(_appointmentItem);
                _appointmentItem = null;
            }

        }
    }
}
