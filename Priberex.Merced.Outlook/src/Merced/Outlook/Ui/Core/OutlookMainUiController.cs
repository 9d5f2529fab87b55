/*
 * Binds the side bar to an Outlook explorer window. The window handle and the selected mail come
 * from the explorer, and each selection change reported by the explorer's selection monitor
 * navigates the side bar to that mail. It also subscribes to the event dispatcher's
 * initialization-complete event and then navigates to the current selection through
 * UiUtilities.Invoke.
 */
using System;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Ui.Core
{
    /// <summary>
    /// Side bar controller bound to the main (explorer) window; it follows the explorer's
    /// selection, which the selection monitor stores in SelectedEntryId before it notifies.
    /// </summary>
    public class OutlookMainUiController : OutlookSideBarController
    {
        private ExplorerWrapper _explorer;
        private OutlookSelectionMonitor.MailItemSelectionChangedHandler _mailItemSelectionChangedHandler;
        private EventDispatcher.InitializationCompleteHandler _initializationCompletedHandler;

        public OutlookMainUiController(ExplorerWrapper explorer)
            : base(explorer.OutlookUiExpander.ExpanderPanel)
        {
            _explorer = explorer;
            // The delegate is kept in a field so exactly the same instance can be removed later; a
            // freshly created wrapper would not unsubscribe anything.
            _mailItemSelectionChangedHandler = GenericUtilities.EventHandler<LightMailItem>(OnMailItemSelectionChanged).Invoke;
            _explorer.SelectionMonitor.MailItemSelectionChanged += _mailItemSelectionChangedHandler;
        }

        public override IntPtr GetWindowHandle()
        {
            return _explorer.WindowHandle;
        }

        public override Redemption.RDOMail GetSelectedMailItem()
        {
            return OutlookUtilities.SelectedMailItem(_explorer.Explorer);
        }

        protected override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            _initializationCompletedHandler = GenericUtilities.EventHandler(OnInitializationCompleted).Invoke;
            Context.EventDispatcher.InitializationComplete += _initializationCompletedHandler;
        }

        protected override void UnSubscribeFromEvents()
        {
            base.UnSubscribeFromEvents();
            // Both handlers are cleared on unsubscribe. The selection monitor may already be null,
            // so it is checked before the handler is removed.
            Context.EventDispatcher.InitializationComplete -= _initializationCompletedHandler;
            _initializationCompletedHandler = null;
            if (_mailItemSelectionChangedHandler != null && _explorer.SelectionMonitor != null)
            {
                _explorer.SelectionMonitor.MailItemSelectionChanged -= _mailItemSelectionChangedHandler;
            }
            _mailItemSelectionChangedHandler = null;
        }

        private void OnMailItemSelectionChanged(LightMailItem lightMailItem)
        {
            // Navigation caused by a selection change is tagged with this controller as its source
            // and with the selection-changed source type.
            NavigateToMail(lightMailItem, new ViewActivatedEventArgs { Source = this, SourceType = EventSourceType.OutlookSelectionChanged });
        }

        /// <summary>
        /// Shows the mail selected while initialization was still running.
        /// </summary>
        private void OnInitializationCompleted()
        {
            UiUtilities.Invoke(() => NavigateToSelection(new ViewActivatedEventArgs { Source = this, SourceType = EventSourceType.OutlookInitializationComplete }));
        }
    }
}
