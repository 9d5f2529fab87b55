using Priberex.Merced.Outlook.Commands.Core;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Dialogs;

namespace Priberex.Merced.Outlook.Commands.UI
{
    /// <summary>
    /// Shows the settings dialog modally on the given tab; a mail the dialog's Find Email tool chose
    /// to open or forward is displayed once the dialog has closed.
    /// </summary>
    public class ShowSettingsDialogCommand : UiCommandBase
    {
        private readonly SettingsDialog.TabName _tab;

        public ShowSettingsDialogCommand(ApplicationContext context) : this(context, SettingsDialog.TabName.None)
        {
        }

        public ShowSettingsDialogCommand(ApplicationContext context, SettingsDialog.TabName tab) : base(context)
        {
            _tab = tab;
        }

        protected override void ExecuteInternal()
        {
            using (var dialog = new SettingsDialog())
            {
                dialog.SelectTab(_tab);
                dialog.ShowDialog();

                if (dialog.MailItemToOpen != null)
                    dialog.MailItemToOpen.Display(false);
                else if (dialog.MailItemToForward != null)
                    dialog.MailItemToForward.Display(false);
            }
        }

        public override bool Enabled
        {
            get { return true; }
        }
    }
}
