/*
 * Collects one name for a new entity in a fixed dialog with OK and Cancel buttons; the caller
 * reads NewEntityName once the result is OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Ui.Dialogs
{
    /// <summary>
    /// Asks for the name of an entity (a topic, person or organisation) to add to a list.
    /// </summary>
    public class AddEntityDialog : Form
    {
        private readonly TextBox textName = new TextBox();

        public AddEntityDialog()
        {
            Text = "Add";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 90);

            var label = new Label { Text = "Name:", Location = new Point(8, 8), AutoSize = true };
            textName.SetBounds(8, 28, 284, 20);
            // Both buttons carry dialog results, so clicking either closes a dialog shown with
            // ShowDialog and reports which button was chosen.
            var buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(136, 58) };
            var buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(217, 58) };
            Controls.AddRange(new Control[] { label, textName, buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        public string NewEntityName
        {
            // Surrounding white space is removed, so a name typed as only spaces comes back empty
            // and the caller has to check for that.
            get { return textName.Text.Trim(); }
        }
    }
}
