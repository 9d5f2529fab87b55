/*
 * Shows an Open link under an appointment preview that launches the current calendar item.
 * ShowAppointmentDetails clears the panel, stores the item and marks the panel loaded;
 * ClearControl forgets the item again.
 */
using System;
using System.Drawing;

using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Ui.Controls;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    /// <summary>
    /// Action row under an appointment preview: open the appointment in Outlook.
    /// </summary>
    public sealed class AppointmentActionsPanel : ActionsPanel
    {
        private CalendarItem _appointmentItem;
        private readonly LinkButtonEx openAppointment;

        public AppointmentActionsPanel()
        {
            openAppointment = new LinkButtonEx { Name = "openAppointment", Text = "Open", Size = new Size(48, 21), Font = Assets.Assets.DefaultFont };

            // The button must exist before AddButtons runs, because the override registers
            // openAppointment.
            AddButtons();

            StyleName = "ActionsPanel";
        }

        protected override void AddButtons()
        {
            AddButton(openAppointment, OnOpenAppointment);
        }

        public override void ClearControl()
        {
            base.ClearControl();
            _appointmentItem = null;
        }

        public void ShowAppointmentDetails(CalendarItem appointmentItem)
        {
            ClearControl();

            _appointmentItem = appointmentItem;
            OnControlLoaded();
        }

        private void OnOpenAppointment(object sender, EventArgs e)
        {
            // After ClearControl the item is null, so a click at that point does nothing.
            if (_appointmentItem != null)
            {
                _appointmentItem.Launch();
            }
        }
    }
}
