/*
 * Shows a small fixed dialog with the product name from the resources and the executing assembly's
 * version, closed by a single OK button.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Priberex.Merced.Outlook.Properties;

namespace Priberex.Merced.Outlook.Ui.Dialogs
{
    /// <summary>
    /// Shows the product's name and the add-in's version.
    /// </summary>
    public class AboutBox : Form
    {
        public AboutBox()
        {
            Text = Resources.AboutTooltip;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // The chained assignment turns off the minimize and maximize boxes and keeps the
            // dialog out of the taskbar.
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(300, 100);

            var labelProduct = new Label { Text = Resources.ApplicationName, Location = new Point(12, 12), AutoSize = true };
            var labelVersion = new Label { Text = "Version " + Version, Location = new Point(12, 36), AutoSize = true };
            var buttonOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(213, 66) };
            Controls.AddRange(new Control[] { labelProduct, labelVersion, buttonOk });
            // The single OK button answers both Enter and Escape, so either key closes the dialog
            // with an OK result.
            AcceptButton = CancelButton = buttonOk;
        }

        private static string Version
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }
    }
}
