/*
 * Displays a main report text and extra details in two read-only boxes and mails them when Send is
 * clicked. The mail goes to RecipientEmail, with the window title as subject and the two texts
 * joined by a line break as body, and then the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Dialogs
{
    /// <summary>
    /// Shows a report (a text and its details) and mails it to RecipientEmail with the dialog's
    /// title as subject.
    /// </summary>
    public class DumpDialog : Form
    {
        private readonly TextBox textDump = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };
        private readonly TextBox extraDump = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Bottom, Height = 150 };

        public DumpDialog()
        {
            ClientSize = new Size(500, 400);
            var buttonSend = new Button { Text = "Send", Dock = DockStyle.Bottom };
            buttonSend.Click += GenericUtilities.EventHandler<object, EventArgs>(OnSend).Invoke;
            // Docking follows the order controls are added: the last added docks first. So the
            // Send button sits lowest, the details box sits above it, and the report box fills
            // what remains.
            Controls.Add(textDump);
            Controls.Add(extraDump);
            Controls.Add(buttonSend);
        }

        public string RecipientEmail { get; set; }

        public string TextDump
        {
            get { return textDump.Text; }
            set { textDump.Text = value; }
        }

        public string ExtraDump
        {
            get { return extraDump.Text; }
            set { extraDump.Text = value; }
        }

        private void OnSend(object sender, EventArgs e)
        {
            OutlookUtilities.SendEmail(RecipientEmail, Text, TextDump + Environment.NewLine + ExtraDump);
            Close();
        }
    }
}
