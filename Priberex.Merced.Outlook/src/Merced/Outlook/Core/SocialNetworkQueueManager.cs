/*
 * Batches profile-image requests for Facebook and LinkedIn on a background thread of below-normal
 * priority. Callers enqueue request states under _queueLock. After each two-second wait, the
 * worker drains up to 25 of them. For each state it asks both managers to cache the person's info
 * and queues thread-pool work that downloads a cached image and hands it to the state's callback.
 * A handler for the dispatcher's ProfileImageExcluded event clears the person from the matching
 * network's cache. Dispose unsubscribes, sets _isDisposed (which stops both enqueueing and
 * processing) and joins the worker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Priberex.Merced.Outlook.Model;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Core.Block;
using Priberex.Merced.Utilities;
using Priberex.Threading;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// The queue manager for Profile Image requests to Facebook and LinkedIn
    /// </summary>
    public class SocialNetworkQueueManager : IDisposable
    {
        #region Inner Types

        /// <summary>
        /// Carries one request through the queue: the person, the two callbacks that
        /// InvokeCallbackForState passes on, and IsQueued, which AddToImageRequestQueue sets to
        /// true.
        /// </summary>
        public class ProfileImageRequestState
        {
            public PersonItem PersonItem;
            public ItemImageUtilities.PersonImageReceivedHandler PersonCallback;
            public GetProfileImageCallback ImageCallback;
            public string Uid = string.Empty;
            public bool IsQueued = false;
        }

        /// <summary>
        /// Called by InvokeCallbackForState with the downloaded image and fresh cache metadata from
        /// whichever manager supplied the image URL.
        /// </summary>
        public delegate void GetProfileImageCallback(
            PersonItem personItem,
            ItemImageUtilities.PersonImageReceivedHandler callback,
            Image profilePicture,
            BlockMetadata metadata);

        #endregion

        #region Constants

        /// <summary>
        /// Caps how many states one cycle dequeues; with 60 pending, successive cycles take 25, 25,
        /// then 10, one cycle per two-second wait.
        /// </summary>
        private const int MAX_QUEUE_SIZE          = 25; // keep this value larger than the number of display rows possible
        /// <summary>
        /// Timeout for _disposingEvent.WaitOne in ProcessQueue, so the worker wakes to check the
        /// queue about this often.
        /// </summary>
        private const int CommitPeriodMilliseconds = 2000; // 2 seconds
        /// <summary>
        /// Zero makes the WaitOne in GetSocialNetworkInfoForStates only test whether the event is
        /// set, with no pause between requests.
        /// </summary>
        private const int RequestThrottleMilliseconds = 0000;

        #endregion

        #region Private Fields

        private ApplicationContext _context;
        private Queue<ProfileImageRequestState> _imageRequestQueue = new Queue<ProfileImageRequestState>();
        private object _queueLock = new object();
        private System.DateTime _queueStartedFilling = System.DateTime.Now;
        private System.DateTime _lastItemAddedToQueue = System.DateTime.Now;
        private System.DateTime _queueProcessingCompleted = System.DateTime.Now;
        /// <summary>
        /// WaitOne returns true once this is set, which ends the ProcessQueue loop and skips the
        /// remaining requests in a batch.
        /// </summary>
        private readonly ManualResetEvent _disposingEvent = new ManualResetEvent(false);
        private readonly Thread _queueThread;
        /// <summary>
        /// Read without the lock by the worker and by AddToImageRequestQueue; once true, new
        /// requests are dropped and processing stops at the next check.
        /// </summary>
        private bool _isDisposed;
        /// <summary>
        /// Kept in a field so that UnsubscribeFromEvents removes the same delegate instance that
        /// SubscribeToEvents added.
        /// </summary>
        private EventDispatcher.ProfileImageExcludedHandler _profileImageCompleteHandler;

        #endregion

        #region Constructors

        public SocialNetworkQueueManager(ApplicationContext context)
        {
            using (LogMethodInfoScope logMethodInfoScope = LogMethodInfoScope.Create())
            {
                // Must be set before SubscribeToEvents, which reads Context.EventDispatcher.
                Context = context;
                try
                {
                    // use a separate thread for the image request queue
                    _queueThread = new Thread(this.ProcessQueue)
                                            {
                                                Priority = ThreadPriority.BelowNormal,
                                                Name = "Social Network Requests Thread"
                                            };
                    // The worker starts its first two-second wait at once, so requests queued
                    // right after construction are handled on the first cycle.
                    _queueThread.Start();

                    SubscribeToEvents();
                }
                catch (Exception exception)
                {
                    // Failures to start the thread or to subscribe are reported but not rethrown,
                    // so construction still completes.
                    ExceptionHandler.HandleAndReport(exception);
                }
            }
        }

        #endregion

        #region Public Methods

        public void Dispose()
        {
            // Runs on every call, including repeated calls after disposal.
            UnsubscribeFromEvents();

            if (!_isDisposed)
            {
                // Signal the threads and wait for them to quit
                this._isDisposed = true;
                lock (this._queueLock)
                {
                    // break out of wait statement
                    Monitor.PulseAll(this._queueLock);
                }
                // Blocks the caller until ProcessQueue returns, which happens after its current
                // wait of up to two seconds, or between states of a batch, once _isDisposed is
                // seen.
                this._queueThread.Join();
            }
        }

        /// <summary>
        /// Subscribe to the Context.EventDispatcher events in which this class will receive event notification
        /// </summary>
        private void SubscribeToEvents()
        {
            // The handler must exist before the += so that the field holds the instance that was
            // subscribed.
            InitializeEventHandlers();
            
            // Subscribe to the Context.EventDispatcher events in which this class will receive event notification
            Context.EventDispatcher.ProfileImageExcluded +=
                _profileImageCompleteHandler;
        }

        private void InitializeEventHandlers()
        {
        // The delegate is built from OnProfileImageExcluded through
        // GenericUtilities.EventHandler<PersonItem> to match the dispatcher's handler type.
        _profileImageCompleteHandler =
                new EventDispatcher.ProfileImageExcludedHandler(
                    GenericUtilities.EventHandler<PersonItem>(OnProfileImageExcluded));
        }

        /// <summary>
        /// Unsubscribe from the Context.EventDispatcher events to which this class has been subscribed
        /// </summary>
        private void UnsubscribeFromEvents()
        {
            // Unsubscribe from the Context.EventDispatcher events to which this class has been subscribed

            Context.EventDispatcher.ProfileImageExcluded -=
                _profileImageCompleteHandler;
        }

        /// <summary>
        /// Called when a profile image is excluded from a particular social network profile
        /// </summary>
        /// <param name="personItem">The PersonItem which had a profile image excluded</param>
        private void OnProfileImageExcluded(PersonItem personItem)
        {
            // Each excluded source is mapped to its network: both Facebook sources clear the
            // Facebook cache, and LinkedInByName clears the LinkedIn cache. Any other source is
            // ignored.
            IEnumerable<ProfileSource> profileSources = personItem.GetExcludedProfileSources();
            foreach (ProfileSource source in profileSources)
            {
                if (source == ProfileSource.FacebookByEmail || source == ProfileSource.FacebookByName)
                {
                    Context.FacebookManager.RemovePersonItemFromCache(personItem);
                }
                else if (source == ProfileSource.LinkedInByName)
                {
                    Context.LinkedInManager.RemovePersonItemFromCache(personItem);
                }
            }
        }

        #endregion

        #region Public Properties

        private ApplicationContext Context
        {
            get { return _context; }
            set { _context = value; }
        }

        /// <summary>
        /// Add the state to the profile image request queue
        /// </summary>
        /// <param name="state">The state to add to the profile image request queue</param>
        public void AddToImageRequestQueue(ProfileImageRequestState state)
        {
            // After disposal the request is dropped without being queued, and IsQueued is left as
            // it was.
            if (!_isDisposed)
            {
                if (!_queueThread.IsAlive)
                {
                    _queueThread.Start();
                }

                // The same lock the worker holds while draining, so an enqueue never interleaves
                // with a dequeue.
                lock (_queueLock)
                {
                    state.IsQueued = true;
                    _imageRequestQueue.Enqueue(state);
                    LogUtilities.LogPersonImageInfo("SocialNetworkQueueManager.AddToImageRequestQueue: image request queued");
                }
            }
        }

        #endregion

        #region Private Methods

        private void ProcessQueue()
        {
            // WaitOne returns false on timeout, so each cycle begins after a two-second wait; the
            // loop ends when the event is set or _isDisposed is true.
            while (!_disposingEvent.WaitOne(CommitPeriodMilliseconds) && !_isDisposed)
            {
                if (_imageRequestQueue.Count > 0)
                {
                    LogUtilities.LogPersonImageInfo("SocialNetworkQueueManager.ProcessQueue, queue count =" + _imageRequestQueue.Count);
                    List<ProfileImageRequestState> states = new List<ProfileImageRequestState>();

                    int count;
                    lock (_queueLock)
                    {
                        count = 0;
                        // Stops at MAX_QUEUE_SIZE states or on disposal; anything left stays
                        // queued for the next cycle.
                        while (_imageRequestQueue.Count > 0 && count < MAX_QUEUE_SIZE && !_isDisposed)
                        {
                            ProfileImageRequestState state = _imageRequestQueue.Dequeue();
                            LogUtilities.LogPersonImageInfo("SocialNetworkQueueManager.ProcessQueue, Dequeued " + state.PersonItem.Name);
                            states.Add(state);
                            count++;
                        }
                        LogUtilities.LogPersonImageInfo("SocialNetworkQueueManager.ProcessQueue, Dequeued " + count + " states");
                    }

                    // The network work runs outside the lock, so callers can keep enqueueing while
                    // a batch is processed.
                    if (states.Count > 0)
                    {
                        GetSocialNetworkInfoForStates(states);
                    }
                }

                // Forces a full blocking collection after every cycle, including cycles that found
                // the queue empty.
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced); 
            } // always want to break out of the while loop at the wait
        }

        /// <summary>
        /// Returns true only when the source is not excluded for the person, the matching manager
        /// yields a non-empty cached URL, and the download succeeds. A source other than the two
        /// Facebook ones and LinkedInByName leaves the URL empty and gives false.
        /// </summary>
        private bool TryGetCachedProfileImage(ProfileImageRequestState state, ProfileSource source, out Image profilePicture)
        {
            bool retVal = false;
            profilePicture = null;
            string imageUrl = String.Empty;

            if(!state.PersonItem.IsProfileSourceExcluded(source))
            {
                if(source == ProfileSource.FacebookByEmail || source == ProfileSource.FacebookByName)
                {
                    Context.FacebookManager.TryGetCachedImageUrl(state.PersonItem, out imageUrl);
                }
                else if (source == ProfileSource.LinkedInByName)
                {
                    Context.LinkedInManager.TryGetCachedImageUrl(state.PersonItem, out imageUrl);
                }

                if (!String.IsNullOrEmpty(imageUrl))
                {
                    if (WebUtilities.TryGetImageFromUrl(imageUrl, out profilePicture))
                    {
                        // Records which network supplied the image before reporting success.
                        state.PersonItem.SetCurrentProfileSource(source);
                        retVal = true;
                    }
                }
            }
            return retVal;
        }
        private void InvokeCallbackForState(object requestState)
        {
            using (LogMethodInfoScope logMethodInfoScope = LogMethodInfoScope.Create())
            {
                // Thread-pool work arrives as object; any argument that is not a
                // ProfileImageRequestState is ignored.
                ProfileImageRequestState state = requestState as ProfileImageRequestState;

                if (state != null)
                {
                    Image image;
                    // FacebookByEmail is tried first and LinkedInByName only if it fails;
                    // FacebookByName is not tried. If neither yields an image, no callback is
                    // made.
                    if (TryGetCachedProfileImage(state, ProfileSource.FacebookByEmail, out image))
                    {
                        state.PersonItem.SetCurrentProfileSource(ProfileSource.FacebookByEmail);
                        // The metadata comes from the same manager that supplied the image URL.
                        state.ImageCallback(state.PersonItem, state.PersonCallback, image, Context.FacebookManager.NewCacheMetadata());
                        LogUtilities.LogPersonImageInfo("SocialNetworkQueueManager.InvokeCallbackForState: got cached person image from FacebookByEmail");
                    }
                    else if (TryGetCachedProfileImage(state, ProfileSource.LinkedInByName, out image))
                    {
                        state.PersonItem.SetCurrentProfileSource(ProfileSource.LinkedInByName);
                        state.ImageCallback(state.PersonItem, state.PersonCallback, image, Context.LinkedInManager.NewCacheMetadata());
                        LogUtilities.LogPersonImageInfo("SocialNetworkQueueManager.InvokeCallbackForState: got cached person image from LinkedInByName");
                    }
                }
            }
        }

        private void GetSocialNetworkInfoForStates(List<ProfileImageRequestState> states)
        {
            using (LogMethodInfoScope logMethodInfoScope = LogMethodInfoScope.Create())
            {
                // States are handled in dequeue order, with a disposal check before each one.
                foreach (ProfileImageRequestState state in states)
                {
                    if (_isDisposed)
                    {
                        break; // from loop
                    }

                    // take a break between API requests
                    // forcing the dispose process to wait this amount of time just before a new
                    // API call is made
                    bool isDisposing = _disposingEvent.WaitOne(RequestThrottleMilliseconds);
                    if (!isDisposing)
                    {
                        // Each network's caching call is followed by queuing
                        // InvokeCallbackForState on the thread pool, so a Facebook image can be
                        // delivered without waiting for the LinkedIn call to finish.
                        Context.FacebookManager.CacheFacebookInfoForPersonItem(state.PersonItem);
                        ThreadPoolEx.QueueItem(InvokeCallbackForState, state);

                        Context.LinkedInManager.CacheLinkedInInfoForPersonItem(state.PersonItem);
                        ThreadPoolEx.QueueItem(InvokeCallbackForState, state);
                    }
                }
            }
        }

        #endregion
    }
}
