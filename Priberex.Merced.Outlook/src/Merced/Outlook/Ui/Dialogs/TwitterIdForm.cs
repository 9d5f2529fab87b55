/*
 * Shows a fixed dialog whose label names the entity passed in, and returns the typed id, trimmed,
 * through TwitterId once the user confirms.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Dialogs
{
    /// <summary>
    /// Asks for the Twitter id of a person, organisation or topic.
    /// </summary>
    public class TwitterIdForm : Form
    {
        private readonly TextBox textTwitterId = new TextBox();

        public TwitterIdForm(string name)
        {
            Text = "Twitter id";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            // No start position is set here, so the form uses the default Windows Forms placement.
            ClientSize = new Size(300, 90);

            var label = new Label { Text = "Twitter id of " + name + ":", Location = new Point(8, 8), AutoSize = true };
            textTwitterId.SetBounds(8, 28, 284, 20);
            var buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(136, 58) };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(217, 58) };
            Controls.AddRange(new Control[] { label, textTwitterId, buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        public string TwitterId
        {
            // Trimming leaves an empty string when only spaces were typed.
            get { return textTwitterId.Text.Trim(); }
        }
    }
}
