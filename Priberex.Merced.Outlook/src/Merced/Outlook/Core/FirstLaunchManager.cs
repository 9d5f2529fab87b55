using System;
using System.Threading;
using Outlook = Microsoft.Office.Interop.Outlook;

using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    public class FirstLaunchManager : IDisposable
    {
        private ApplicationContext Context { get; set; }

        #region Constructors

        public FirstLaunchManager(ApplicationContext context)
        {
            using (Priberex.Merced.Utilities.LogMethodCheckPointScope.Create())
            {
                Context = context;
                Initialize();
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Blocks incoming Outlook and OEM requests until
        /// initial setup has been completed, if this is the
        /// first launch.
        /// </summary>
        public void WaitForFirstUserExperience()
        {
            // Waiting and pulsing share this lock, so the first-launch check and the wait happen
            // atomically with respect to the completion pulse.
            lock (_firstLaunchMonitor)
            {
                // check if this is the first launch - no need to wait otherwise
                if (Context.OptionsManager.IsFirstLaunch && CanShowFirstExperience)
                {
                    // The notification is raised while the lock is held, so a completion handler
                    // that pulses has to wait until Monitor.Wait releases the lock and cannot be
                    // missed.
                    Context.EventDispatcher.NotifyFirstExperienceInitiated();
                    // Blocks with no timeout; only the first-experience-complete event or Dispose
                    // releases the thread.
                    Monitor.Wait(_firstLaunchMonitor);
                }
            }
        }

        /// <summary>
        /// The first-experience view plays its video through WPF (ElementHost); where WPF is missing,
        /// as under Mono, the view cannot complete and nothing waits for it.
        /// </summary>
        internal static bool CanShowFirstExperience
        {
            get { return Type.GetType("System.Windows.Forms.Integration.ElementHost, WindowsFormsIntegration, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") != null; }
        }

        #endregion

        #region Disposable

        public void Dispose()               
        {
            using (Priberex.Merced.Utilities.LogMethodCheckPointScope.Create())
            {
                // Notify any waiting threads to unblock and skip the rest
                // of the work. Otherwise Outlook will hang and eventually crash
                // due to the unrecoverable call
                lock (_firstLaunchMonitor)
                {
                    // Wakes every blocked caller, since more than one request thread may be
                    // waiting at shutdown.
                    Monitor.PulseAll(_firstLaunchMonitor);
                }
                UnsubscribeFromEvents();
            }
        }

        #endregion

        #region Private methods

        public void Initialize()
        {
            using (Priberex.Merced.Utilities.LogMethodCheckPointScope.Create())
            {
                try
                {
                    // Subscription failures are reported but not rethrown, so construction still
                    // succeeds; in that case only Dispose can release waiters.
                    SubscribeToEvents();
                }
                catch (Exception exc)
                {
                    ExceptionHandler.HandleAndReport(exc);
                }
            }
        }

        private void SubscribeToEvents()
        {
            // The delegate is kept in a field so the same instance can be removed in
            // UnsubscribeFromEvents.
            _firstExperienceCompleteHandler = GenericUtilities.EventHandler(OnFirstLaunchComplete).Invoke;
            Context.EventDispatcher.FirstExperienceComplete += _firstExperienceCompleteHandler;
        }

        private void UnsubscribeFromEvents()
        {
            // The null check and the reset make a second Dispose call a no-op for the
            // unsubscription.
            if (_firstExperienceCompleteHandler != null)
            {
                Context.EventDispatcher.FirstExperienceComplete -= _firstExperienceCompleteHandler;
                _firstExperienceCompleteHandler = null;
            }
        }

        private void OnFirstLaunchComplete()
        {
            lock (_firstLaunchMonitor)
            {
                Monitor.PulseAll(_firstLaunchMonitor);
            }
        }
        
        #endregion

        #region Context fields

        private EventDispatcher.FirstExperienceCompleteHandler _firstExperienceCompleteHandler;
        private readonly object _firstLaunchMonitor = new object();
        #endregion
    }
}
