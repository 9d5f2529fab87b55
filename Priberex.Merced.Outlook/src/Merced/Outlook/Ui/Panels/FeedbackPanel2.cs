/*
 * Shows a single checkbox that fills the control and turns clicks into feedback through the
 * assigned controller. When a click leaves the box checked, OnThumbsDown is called. When it leaves
 * the box unchecked, OnThumbsUp is called. Nothing happens while Controller is null.
 */
using System;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    /// <summary>
    /// Lets the user mark the shown item as unrelated to the item it is shown for; marking reports
    /// negative feedback, unmarking positive feedback.
    /// </summary>
    public class FeedbackPanel2 : UserControl
    {
        private readonly CheckBox checkUnrelated;

        public FeedbackPanel2()
        {
            checkUnrelated = new CheckBox { Dock = DockStyle.Fill, Text = Properties.Resources.FeedbackMarkAsUnrelated };
            // Only the Click event is wired, and WinForms raises Click for user clicks, not for
            // setting Checked in code, so ClearControl and the Unrelated setter never report
            // feedback.
            checkUnrelated.Click += GenericUtilities.EventHandler<object, EventArgs>(OnUnrelatedClicked).Invoke;
            Controls.Add(checkUnrelated);
        }

        public IFeedbackController Controller { get; set; }

        public bool EnableFeedback { get; set; }

        public bool Unrelated
        {
            get { return checkUnrelated.Checked; }
            set { checkUnrelated.Checked = value; }
        }

        public void ClearControl()
        {
            Unrelated = false;
        }

        private void OnUnrelatedClicked(object sender, EventArgs e)
        {
            if (Controller == null)
            {
                return;
            }
            // With the checkbox's default AutoCheck, the checked state has already toggled when
            // Click fires, so this reads the state the user just chose.
            if (Unrelated)
            {
                Controller.OnThumbsDown();
            }
            else
            {
                Controller.OnThumbsUp();
            }
        }
    }
}
