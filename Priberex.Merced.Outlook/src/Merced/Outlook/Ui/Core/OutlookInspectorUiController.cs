/*
 * A sidebar controller bound to one Outlook inspector window. Its window handle and selected mail
 * come from that inspector, and the entry id it was opened with seeds both the current and
 * selected ids. Activate stores its arguments and navigates at once only if initialization is
 * already complete; otherwise OnInitializationCompleted does it later through FinishActivation.
 * After that, selection-change events navigate again only when the selected mail is the one this
 * inspector shows.
 */
using System;
using Microsoft.Office.Interop.Outlook;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Utilities;
using Exception = System.Exception;

namespace Priberex.Merced.Outlook.Ui.Core
{
    public class OutlookInspectorUiController : OutlookSideBarController
    {
        private InspectorWrapper _inspector;
        /// <summary>
        /// Arguments from the latest Activate call; FinishActivation passes them on, and they stay
        /// null if initialization completes before any Activate call.
        /// </summary>
        private ViewActivatedEventArgs _activationArguments;
        private EventDispatcher.MailItemSelectionChangedHandler _mailItemSelectionChangedHandler;
        private EventDispatcher.InitializationCompleteHandler _initializationCompletedHandler;

        /// <summary>
        /// The base controller is given the inspector's expander panel as its UI control.
        /// </summary>
        public OutlookInspectorUiController(InspectorWrapper inspector, string entryId)
            : base(inspector.OutlookUiExpander.ExpanderPanel)
        {
            CurrentEntryId = entryId;
            SelectedEntryId = entryId;
            _inspector = inspector;
        }

        public override IntPtr GetWindowHandle()
        {
            return _inspector.WindowHandle;
        }

        public override Redemption.RDOMail GetSelectedMailItem()
        {
            var mailItem = Utilities.OutlookUtilities.SelectedMailItem(_inspector.Inspector);
            return mailItem;
        }

        public void Activate(ViewActivatedEventArgs arguments)
        {
            _activationArguments = arguments;

            // In case initialization completed already, activate immediately
            // Otherwise the activation will be done after initialization is complete (see OnInitializationCompleted)
            if (Context.InitializationManager.InitializationComplete)
            {
                FinishActivation();
            }
        }

        /// <summary>
        /// Loads the mail for CurrentEntryId, not SelectedEntryId, and navigates with the stored
        /// activation arguments.
        /// </summary>
        private void FinishActivation()
        {
            using (Priberex.Merced.Utilities.LogMethodInfoScope.Create())
                {
                    var sm = Model.LightMailItem.CreateFromEntryId(CurrentEntryId);
                    NavigateToMail(sm, _activationArguments);
                }

        }


        /// <summary>
        /// Handlers are stored in fields so UnSubscribeFromEvents can remove the same delegate
        /// instances.
        /// </summary>
        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();

            _mailItemSelectionChangedHandler = OnMailItemSelectionChanged;
            _initializationCompletedHandler = OnInitializationCompleted;

            Context.EventDispatcher.MailItemSelectionChanged += _mailItemSelectionChangedHandler;
            Context.EventDispatcher.InitializationComplete += _initializationCompletedHandler;
        }

        protected override void UnSubscribeFromEvents()
        {
            base.UnSubscribeFromEvents();

            Context.EventDispatcher.InitializationComplete -= _initializationCompletedHandler;
            Context.EventDispatcher.MailItemSelectionChanged -= _mailItemSelectionChangedHandler;

            _mailItemSelectionChangedHandler = null;
            _initializationCompletedHandler = null;
        }

        /// <summary>
        /// Navigates only when the event's item is the one this inspector currently shows and
        /// differs from the last selected id. Re-selecting the same mail, or selecting a mail open
        /// in another window, is ignored. SelectedEntryId is updated before navigating.
        /// </summary>
        private void OnMailItemSelectionChanged(Model.LightMailItem lightMailItem)
        {
            var mailItem = _inspector.Inspector.CurrentItem as MailItem;

            if ((lightMailItem != null)
                && (mailItem != null)
                && mailItem.IsValid()
                && (mailItem.EntryID != SelectedEntryId)
                && mailItem.EntryID == lightMailItem.EntryId)
            {
                SelectedEntryId = lightMailItem.EntryId;

                var vaea = new ViewActivatedEventArgs
                               {
                                   Source = this,
                                   SourceType = EventSourceType.OutlookSelectionChanged
                               };

                NavigateToMail(lightMailItem, vaea);
            }
        }

        private void OnInitializationCompleted()
        {
            FinishActivation();
        }
    }
}
