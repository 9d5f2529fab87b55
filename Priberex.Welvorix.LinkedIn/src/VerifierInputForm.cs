using System;
using System.Windows.Forms;

namespace Priberex.Welvorix.LinkedIn
{
    /// <summary>
    /// Asks the user for the verification code that LinkedIn shows when it does not redirect to
    /// the callback; Verifer is empty when the user cancels.
    /// </summary>
    public class VerifierInputForm : Form
    {
        private readonly TextBox _verifierTextBox = new TextBox { Left = 12, Top = 32, Width = 260 };

        public VerifierInputForm()
        {
            Text = "LinkedIn Login";
            ClientSize = new System.Drawing.Size(284, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            var label = new Label { Left = 12, Top = 10, Width = 260, Text = "Enter the verification code LinkedIn shows:" };
            var ok = new Button { Text = "OK", Left = 116, Top = 64, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", Left = 197, Top = 64, DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { label, _verifierTextBox, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string Verifer
        {
            get { return DialogResult == DialogResult.OK ? _verifierTextBox.Text.Trim() : string.Empty; }
        }
    }
}
