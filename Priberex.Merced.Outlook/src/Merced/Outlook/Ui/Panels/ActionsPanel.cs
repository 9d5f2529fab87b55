/*
 * Hosts a right-to-left flow of buttons: AddButton gives each button the ActionsPanelButton style,
 * wires the supplied delegate to its Click event, and appends it to the flow, so each new button
 * sits to the left of the ones added before it.
 */
using System;
using System.Windows.Forms;

using Priberex.Merced.Outlook.Ui.Controls;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Panels
{
    public partial class ActionsPanel : DataPanel
    {
        #region Construction

        public ActionsPanel()
        {
            InitializeComponent();
        }

        #endregion

        #region Buttons

        protected const int ButtonSpacing = 2; 

        public void AddButton(ButtonEx button, Action<object, EventArgs> clickEvent)
        {
            button.StyleName = "ActionsPanelButton";
            button.Click += new EventHandler(GenericUtilities.EventHandler<object, EventArgs>(clickEvent).Invoke);

            buttonFlow.Controls.Add(button);
        }

        #endregion
    }
}
