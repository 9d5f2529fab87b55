/*
 * Opens a learn-more dialog when the command runs through the UiCommandBase execution hook, and
 * reports itself as enabled.
 */
using Priberex.Merced.Outlook.Commands.Core;
using Priberex.Merced.Outlook.Ui.Dialogs;
using Priberex.Merced.Outlook.Core;


namespace Priberex.Merced.Outlook.Commands.UI
{
    public class SeeHowPrilatorWorksCommand: UiCommandBase
    {
        public SeeHowPrilatorWorksCommand(ApplicationContext context):base(context)
        {
        }


        protected override void ExecuteInternal()
        {
            LearnMoreDialog dlg = new LearnMoreDialog();

            dlg.Show();
        }

        public override bool Enabled
        {
            get
            {
                // No condition is checked, so the command stays available whatever the context
                // state.
                return true;
            }
        }
    }

}
