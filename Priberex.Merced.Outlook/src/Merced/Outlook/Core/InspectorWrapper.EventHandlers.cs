/*
 * Wraps each handler method in GenericUtilities.EventHandler and keeps the bound Invoke delegate
 * in a field, so the exact instance added can later be removed; this must run before
 * SubscribeToEvents.
 */
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// The delegates SubscribeToEvents adds and UnsubscribeFromEvents removes.
    /// </summary>
    public partial class InspectorWrapper
    {
        private void InitializeEventHandlers()
        {
            _sidebarEnablingHandler = GenericUtilities.EventHandler<bool>(OnSidebarEnabling).Invoke;
            _inspectorActivatedHandler = GenericUtilities.EventHandler(OnInspectorActivated).Invoke;
            _inspectorClosedHandler = GenericUtilities.EventHandler(OnInspectorClosed).Invoke;
        }
    }
}
