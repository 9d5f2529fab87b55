/*
 * Runs queued initialization steps one at a time on a serial scheduler once startup is signalled,
 * then marks the context initialized. The scheduler is created paused, so steps added with
 * AddInitializationStep wait until the StartupComplete event calls Activate. When the queue
 * drains, the scheduler's idle event pauses it again, sets InitializationComplete and raises the
 * dispatcher's InitializationComplete event. If nothing was queued, Activate takes that completion
 * path directly.
 */
using System;
using System.Threading;
using Priberex.Merced.Utilities;
using Priberex.Threading;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    public class InitializationManager : IDisposable
    {
        #region Data

        bool _initializationComplete = false;

        EventDispatcher.StartupCompleteHandler _startupCompleteHandler;

        #endregion

        #region Constructor

        public InitializationManager(ApplicationContext context)
        {
            using (LogMethodCheckPointScope.Create())
            {
                Context = context;
                ApplicationContext = context;
                // Created paused so that steps enqueued before startup wait instead of running
                // early.
                InitializationScheduler = new SerialScheduler(ThreadPriority.Normal, 0, ApartmentState.Unknown, "Initialization");
                InitializationScheduler.Pause();
                InitializationScheduler.OnIdle += OnIdle;
                SubscribeToEvents();
            }
        }

        #endregion

        #region Subscription to events

        void SubscribeToEvents()
        {
            _startupCompleteHandler = GenericUtilities.EventHandler(OnStartupComplete).Invoke;
            // The stored handler lets UnSubscribeFromEvents remove the same delegate instance.
            EventDispatcher.StartupComplete += _startupCompleteHandler;
        }

        void UnSubscribeFromEvents()
        {
            EventDispatcher.StartupComplete -= _startupCompleteHandler;
            _startupCompleteHandler = null;
        }
        #endregion

        #region Event Hanlders
        void OnStartupComplete()
        {
            using (LogMethodInfoScope.Create())
            {
                Activate();
            }
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Indicates whether the context has been fully initialized.
        /// </summary>
        public bool InitializationComplete
        {
            get { return _initializationComplete; }
        }

        #endregion

        #region Private Methods

        void OnIdle(object sender, EventArgs e)
        {
            using (LogMethodInfoScope.Create())
            {
                OnInitializationQueueEmpty();
            }
        }



        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            using (LogMethodCheckPointScope.Create())
            {
                UnSubscribeFromEvents();
                InitializationScheduler.OnIdle -= OnIdle;
                // The idle handler is detached before the shared scheduler is disposed.
                InitializationScheduler.Dispose();
            }
        }

        #endregion

        #region Operations

        void Activate()
        {
            using (LogMethodCheckPointScope.Create())
            {
                // An empty queue completes initialization at once instead of resuming the
                // scheduler.
                if (InitializationScheduler.IsIdle)
                {
                    OnInitializationQueueEmpty();
                }
                else
                {
                    InitializationScheduler.Resume();
                }
            }
        }

        public void AddInitializationStep(Action handler)
        {
            using (LogMethodInfoScope.Create())
            {
                // Steps go onto the serial scheduler; while it is paused before startup they only
                // wait.
                InitializationScheduler.Enqueue(handler);
            }
        }

        private void OnInitializationQueueEmpty()
        {
            using (LogMethodInfoScope.Create())
            {
                // Reached from both the idle event and Activate. The flag is set before the event
                // is raised, so listeners already see InitializationComplete as true.
                InitializationScheduler.Pause();
                //
                // Mark the context as fully initialized.
                //
                _initializationComplete = true;
                EventDispatcher.NotifyInitializationComplete();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Static, so every instance shares one scheduler; constructing another instance replaces
        /// it.
        /// </summary>
        private static SerialScheduler InitializationScheduler { get; set; }

        private ApplicationContext Context { get; set; }

        private EventDispatcher EventDispatcher
        {
            get { return Context.EventDispatcher; }
        }

        public ApplicationContext ApplicationContext { get; private set; }

        #endregion
    }
}
