/*
 * Builds, holds and tears down the add-in's shared components for the current Outlook profile, and
 * most of the managers it creates receive this instance so they can reach each other through its
 * properties. Initialize creates the event dispatcher, the options manager and several static
 * utilities directly, then registers five steps with an InitializationManager. Those steps create
 * the crawler and indexing queue, the UI manager, the SQLite-backed RDF store with the indexer,
 * query, attribute and feedback services built on it, and the monitors and managers that use those
 * services. Uninitialize disposes the components roughly in reverse order, with the services
 * before the store they share, and clears each field. A private state value lets Initialize get
 * past its checks only once per instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;

using Microsoft.Office.Interop.Outlook;

using Priberex.Merced.Core;
using Priberex.Merced.Core.Attribute;
using Priberex.Merced.Core.Attribute.Rdf;
using Priberex.Merced.Core.Block;
using Priberex.Merced.Core.Feedback;
using Priberex.Merced.Core.Feedback.Rdf;
using Priberex.Merced.Core.Indexer;
using Priberex.Merced.Core.Indexer.Rdf;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Core.Query.Rdf;
using Priberex.Merced.Core.Store;
using Priberex.Merced.Core.Store.Rdf;
using Priberex.Merced.Core.Store.SqLite;
using Priberex.Merced.Core.Store.SqLite.Rdf;
using Priberex.Merced.Outlook.Commands.Core;
using Priberex.Merced.Outlook.Logging.ErrorLog;
using Priberex.Merced.Outlook.Logging.UsageLog.Core;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;
using Priberex.Reporting;
using Priberex.Threading;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Most managers get this instance through their constructor and read each other through the
    /// properties below, and a property returns null until the step that fills its field has run,
    /// and again once Uninitialize has cleared it.
    /// </summary>
    public class ApplicationContext
    {
        /// <summary>
        /// Only Initialize changes this, moving it from NonInitialized to Initializing to
        /// Initialized, and nothing resets it, so a second Initialize on the same instance throws
        /// at the first check and is reported. If a step fails after the first check, the state
        /// stays at Initializing.
        /// </summary>
        private ApplicationContextState _state = ApplicationContextState.NonInitialized;

        private AddinContext _addinContext;

        /// <summary>
        /// One store is created first in InitializeServices and passed to the indexer, query,
        /// attribute and feedback services, and Uninitialize disposes it only after all four of
        /// them.
        /// </summary>
        private IRdfTripleStore _store;
        private IQueryService _queryService;
        private IIndexerService _indexerService;
        private IAttributeService _attributeService;
        private IBlockService _blockService;

        private ResourceManager _resourceManager;

        private IFeedbackService           _feedbackService;
        private FeedbackController         _feedbackController;

        private EventDispatcher _eventDispatcher;
        private UiManager _uiManager;
        private OptionsManager _optionsManager;
        private FolderSettingsManager _folderSettingsManager;

        private FacebookManager _facebookManager;
        private LinkedInManager _linkedInManager;
        private SocialNetworkQueueManager _socialNetworkQueueManager;
        private IProfileImageManager _profileImageManager;

        private OutlookCrawler _crawler;

        private OutlookIndexingQueue _outlookIndexingQueue;
        private OutlookIndexingQueueMonitor _outlookIndexingQueueMonitor;

        private OutlookItemSynchronizer _outlookItemSynchronizer;
        private OutlookSelectionIndexer _outlookSelectionIndexer;

        private OutlookMonitor _outlookMonitor;
        private OutlookNewItemMonitor _newItemMonitor;
        private OutlookSyncProgressMonitor _progressMonitor;
        private IndexerMonitor _indexerMonitor;

        /// <summary>
        /// These are exposed as ThrottlerBase through OutlookThrottler and IndexerThrottler, and
        /// their delays are set in InitializeThrottlers.
        /// </summary>
        private ConstantThrottler _outlookThrottler;
        private ExponentialThrottler _indexerThrottler;

        private UsageLogManager _usageLogManager;
        private ErrorLogManager _errorLogManager;
        private FirstLaunchManager _firstLaunchManager;
        private UpdateManager _updateManager;

        private AttachmentManager _attachmentManager;
        private MessageActionsManager _messageActionsManager;

        private OutlookSettingsReportingManager _outlookSettingsReportingManager =
            null;

        private ThumbnailCreatorClient _thumbnailCreatorClient;

        /// <summary>
        /// Only stores the add-in context, so until Initialize runs, just HostContext and the
        /// members that go through it (GetApplication, StateManager, CommandProcessor) return
        /// anything but null.
        /// </summary>
        public ApplicationContext(AddinContext addinContext)
        {
            using (LogMethodCheckPointScope.Create())
            {
                _addinContext = addinContext;
            }
        }


        /// <summary>
        /// Reads through HostContext, so it works whether or not Initialize has run.
        /// </summary>
        public _Application GetApplication()
        {
            return (HostContext.Application);
        }

        /// <summary>
        /// Every exception here, including those from the two state checks, is caught and passed to
        /// ExceptionHandler.HandleAndReport instead of reaching the caller, so callers cannot tell
        /// from the call itself whether initialization succeeded.
        /// </summary>
        public void Initialize()
        {
          using (LogMethodCheckPointScope.Create())
          {
                try
                {
                    if (_state != ApplicationContextState.NonInitialized)
                    {
                        throw new Exception(
                            String.Format("Cannot start initializing application that is already initialized or being initializied. State = [{0}]", _state));
                    }

                    // Set before any component is created, so a call arriving during setup fails
                    // the check above instead of building a second set of components.
                    _state = ApplicationContextState.Initializing;

                    LogUtilities.LogMethodInfo("Creating event dispatcher");

                    _eventDispatcher = new EventDispatcher(this);
                    // EnableSidebar is read from the host context's options manager, because this
                    // context's own _optionsManager is only created on the next step.
                    _eventDispatcher.Enabled = HostContext.OptionsManager.EnableSidebar;

                    LogUtilities.LogMethodInfo("Creating options manager");
                    _optionsManager = new OptionsManager(this);

                    LogUtilities.LogMethodInfo("Setup reporting utilities");
                    // Reads _optionsManager, so it must stay after the line that creates it.
                    ReportingUtilities.ForceShowAllToUser = _optionsManager.ForceShowAllErrorsToUser;

                    LogUtilities.LogMethodInfo("Initializing Initialization manager");
                    this.InitializationManager = new InitializationManager(this);

                    LogUtilities.LogMethodInfo("Initializing UI thread");
                    UserInterfaceThread.Initialize();

                    LogUtilities.LogMethodInfo("Initializing thread pool exception handler");
                    // From here on, exceptions raised on thread pool threads go to the same
                    // HandleAndReport used by the catch block below.
                    ThreadingComponent.SetExceptionHandler(ExceptionHandler.HandleAndReport);

                    LogUtilities.LogMethodInfo("Initializing outlook utilities");
                    OutlookUtilities.Initialize();

                    LogUtilities.LogMethodInfo("Initializing indexer utilities");
                    IndexerUtilities.Initialize();

                    LogUtilities.LogMethodInfo("Creating Outlook monitor");
                    _outlookMonitor = new OutlookMonitor(this);

                    // The order matters: PreInitializeServices creates the first launch manager
                    // and indexing queue, InitializeServices builds the store, services and
                    // monitors, BeforeInitializationComplete uses the queue monitor and
                    // synchronizer from InitializeServices, and CompleteInitializeUi waits on the
                    // first launch manager, so each step reads fields filled by an earlier one in
                    // this list.
                    InitializationManager.AddInitializationStep(this.PreInitializeServices);
                    InitializationManager.AddInitializationStep(this.StartInitializeUi);
                    InitializationManager.AddInitializationStep(this.InitializeServices);
                    InitializationManager.AddInitializationStep(this.BeforeInitializationComplete);
                    InitializationManager.AddInitializationStep(this.CompleteInitializeUi);

                    // Checks that nothing changed the state while the setup above ran; any value
                    // other than Initializing throws, which the catch below reports, and _state is
                    // then left unchanged.
                    if (_state != ApplicationContextState.Initializing)
                    {
                        throw new Exception(
                            String.Format("Cannot complete initialization of the application that is already initialized or being initializied. State = [{0}]", _state));
                    }

                    _state = ApplicationContextState.Initialized;
                }
                catch (Exception exception)
                {
                    ExceptionHandler.HandleAndReport(exception);
                }
          }
        }

        /// <summary>
        /// Creates the components that later steps and Uninitialize depend on; in particular
        /// _firstLaunchManager must exist before CompleteInitializeUi waits on it.
        /// </summary>
        private void PreInitializeServices()
        {
            LogUtilities.LogMethodInfo("Initialize styke manager");
            StyleManager.Start();

            LogUtilities.LogMethodInfo("Creating Outlook crawler");
            _crawler = new OutlookCrawler(this);

            LogUtilities.LogMethodInfo("Creating Outlook indexing queue");
            _outlookIndexingQueue = new OutlookIndexingQueue(this);

            LogUtilities.LogMethodInfo("Creating first launch manager");
            _firstLaunchManager = new FirstLaunchManager(this);
        }

        private void InitializeServices()
        {
            using (LogMethodCheckPointScope.Create())
            {
                // The store comes first because the four services created next are all built on
                // _store. InitializeStore also reads _optionsManager, which Initialize has already
                // created. If InitializeStore rethrows, none of the calls after it run, and their
                // fields stay null.
                InitializeStore();
                InitializeIndexerService();
                InitializeQueryService();
                InitializeAttributesService();
                InitializeFeedbackService();
                // Throttlers are created before the managers below, so any of them that reads
                // OutlookThrottler or IndexerThrottler while being constructed gets a non-null
                // value.
                InitializeThrottlers();

                LogUtilities.LogMethodInfo("Creating folder settings manager");
                _folderSettingsManager = new FolderSettingsManager(this);

                LogUtilities.LogMethodInfo("Creating Outlook indexing queue monitor");
                _outlookIndexingQueueMonitor = new OutlookIndexingQueueMonitor(this);

                LogUtilities.LogMethodInfo("Creating Outlook item synchronizer");
                _outlookItemSynchronizer = new OutlookItemSynchronizer(this);

                LogUtilities.LogMethodInfo("Creating Outlook selection indexer");
                _outlookSelectionIndexer = new OutlookSelectionIndexer(this);

                LogUtilities.LogMethodInfo("Creating Outlook new item monitor");
                _newItemMonitor = new OutlookNewItemMonitor(this);

                LogUtilities.LogMethodInfo("Creating indexer monitor");
                _indexerMonitor = new IndexerMonitor(this);

                LogUtilities.LogMethodInfo("Creating sync progress monitor");
                _progressMonitor = new OutlookSyncProgressMonitor(this);

                LogUtilities.LogMethodInfo("Creating feedback controller");
                _feedbackController = new FeedbackController(this);

                LogUtilities.LogMethodInfo("Initializing file icon registry");
                // Failures in the icon registry are only logged inside InitializeIconRegistry, so
                // this step cannot stop the rest of InitializeServices.
                this.InitializeIconRegistry();

                LogUtilities.LogMethodInfo("Creating block service");
                _blockService = Priberex.Merced.Core.Block.BlockService.Create();
                // Expired entries are cleaned up and deleted once, right after creation, before
                // any manager created below can reach BlockService.
                _blockService.CleanupAndDeleteExpired();

                LogUtilities.LogMethodInfo("Creating usage log manager");
                _usageLogManager = new UsageLogManager(this);

                LogUtilities.LogMethodInfo("Creating error log manager");
                _errorLogManager = new ErrorLogManager(this);

                LogUtilities.LogMethodInfo("Creating update manager");
                _updateManager = new UpdateManager(this);

                LogUtilities.LogMethodInfo("Creating MessageActionsManager");
                _messageActionsManager = new MessageActionsManager(this);

                LogUtilities.LogMethodInfo("Creating AttachmentManager");
                _attachmentManager = new AttachmentManager(this);

                LogUtilities.LogMethodInfo("Creating OutlookSettingsReportingManager");
                _outlookSettingsReportingManager = new OutlookSettingsReportingManager(this);

                LogUtilities.LogMethodInfo("Creating Facebook manager");
                _facebookManager = new FacebookManager(this);

                LogUtilities.LogMethodInfo("Creating LinkedIn manager");
                _linkedInManager = new LinkedInManager(this);

                LogUtilities.LogMethodInfo("Creating social network queue manager");
                _socialNetworkQueueManager = new SocialNetworkQueueManager(this);

                LogUtilities.LogMethodInfo("Creating profile image manager");
                _profileImageManager = new ProfileImageManager(this);

                LogUtilities.LogMethodInfo("Creating thumbnail creator client");
                // Unlike the managers above, the thumbnail client is constructed without a
                // reference to this context.
                _thumbnailCreatorClient = new ThumbnailCreatorClient();
            }
        }

        private void StartInitializeUi()
        {
            using (LogMethodCheckPointScope.Create())
            {
                // UiManager is not created directly on the calling path; InitializeUiImpl is
                // handed to UiUtilities.Invoke, and UserInterfaceThread.Initialize has already run
                // in Initialize by the time this step is registered.
                Priberex.Merced.Outlook.Utilities.UiUtilities.Invoke(this.InitializeUiImpl);
            }
        }

        private void BeforeInitializationComplete()
        {
            // Monitoring of the indexing queue starts before synchronization is requested. Both
            // objects come from InitializeServices, so this step must run after that one, or both
            // properties are null.
            this.OutlookIndexingQueueMonitor.StartMonitoring();
            this.OutlookItemSynchronizer.Synchronize();
        }

        private void CompleteInitializeUi()
        {
            using (LogMethodCheckPointScope.Create())
            {
                // Notification defaults are written only after WaitForFirstUserExperience returns.
                this.WaitForFirstLaunchManager();
                this.InitializeNotifications();
            } // using
        }

        private void WaitForFirstLaunchManager()
        {
            _firstLaunchManager.WaitForFirstUserExperience();
        }

        private void InitializeNotifications()
        {
            // The stored date is written only when HasReminderInRegistry finds no non-empty entry,
            // so a last-shown date that is already stored is never overwritten here.
            if (!HasReminderInRegistry("Priberex.Merced.Outlook.Ui.Notifications.UsageLogsNotification"))
            {
                //just save the last shown date as today, so that usage notifn will not appear.
                Priberex.Merced.Outlook.Ui.Core.NotificationPanel.SaveToRegistry(
                    Priberex.Merced.Outlook.Ui.Core.NotificationPanel.NotificationType.UsageLogs, DateTime.Today.Date);
            }

            if (!HasReminderInRegistry("Priberex.Merced.Outlook.Ui.Notifications.SocialMediaNotification"))
            {
                //just save the last shown date as today, so that social notifn will not appear.
                Priberex.Merced.Outlook.Ui.Core.NotificationPanel.SaveToRegistry(
                    Priberex.Merced.Outlook.Ui.Core.NotificationPanel.NotificationType.SocialMedia, DateTime.Today.Date);
            }
        }

        /// <summary>
        /// Returns true only when TheRegistry holds an entry whose key matches the given name
        /// exactly, with an ordinal, case-sensitive comparison, and whose value is not the empty
        /// string; an entry with an empty value counts as missing. Cast throws InvalidCastException
        /// if an enumerated element is not a KeyValuePair&lt;string, string&gt;.
        /// </summary>
        private static bool HasReminderInRegistry(string notification)
        {
            return Priberex.Merced.Outlook.Ui.Core.NotificationPanel.TheRegistry.Cast<KeyValuePair<string, string>>().Any(kvp => kvp.Key == notification
                                                                                                      &&
                                                                                                      kvp.Value != string.Empty);
        }

        private void InitializeUiImpl()
        {
            using (LogMethodCheckPointScope.Create())
            {
                LogUtilities.LogMethodInfo("Creating user interface manager");
                _uiManager = new UiManager(this);
            }
        }

        /// <summary>
        /// Wraps FileIconRegistry.Initialize so that any exception is reported in log-only mode and
        /// swallowed, and the service setup that follows still runs.
        /// </summary>
        private void InitializeIconRegistry()
        {
            try
            {
                FileIconRegistry.Initialize();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleAndReport(ex, ReportingMode.Log);
            }
        }

        private void InitializeQueryService()
        {
            using (StopwatchScope.Create("InitializeQueryService"))
            {
                LogUtilities.LogMethodInfo("Creating query service");

                // The thread count comes from options, and the settings take it unchanged.
                int queryServiceThreadCount = this._optionsManager.QueryServiceThreadCount;

                // For items, query paging carries the entry id and message class properties, and
                // also the attachment index. The two pairs share the key NodeKind.EmailMessage, which an
                // array of pairs allows but a dictionary would reject.
                var entryIdProperty = new KeyValuePair<NodeKind, IEnumerable<string>>(
                    NodeKind.EmailMessage, 
                    new [] { IndexerUtilities.EntryIdProperty, IndexerUtilities.MessageClassProperty });
                var attachmentIndexProperty = new KeyValuePair<NodeKind, IEnumerable<string>>(
                    NodeKind.EmailMessage,
                    new[] { IndexerUtilities.AttachmentIndexProperty });

                var queryPagingMap = new[] {
                        entryIdProperty,
                        attachmentIndexProperty};

                var queryServiceSettings =
                    new QueryServiceSettings(
                        false, queryPagingMap, queryServiceThreadCount);

                // Relies on _store already being set, which InitializeServices ensures by calling
                // InitializeStore before this method.
                _queryService = RdfQueryService.Create(
                    queryServiceSettings, _store);
            }
        }

        /// <summary>
        /// Opens the RDF triple store on SQLite, recreating the database when the registry asks for
        /// it or when the first open reports a corrupt database, and records engine details for
        /// statistics.
        /// </summary>
        private void InitializeStore()
        {
            using (StopwatchScope.Create("InitializeRdfTripleStore"))
            {
                LogUtilities.LogMethodInfo("Creating RDF triple store");
                // A stored value of 1 under Indexing.DatabaseCorrupted requests a recreate on this
                // start. Any other value, or a missing value (which defaults to 0), means a normal
                // open.
                bool databaseRecovery = RegistryUtilities.GetUserSettingsValue<int>("Indexing.DatabaseCorrupted", 0) == 1;
                try
                {
                    // The database is tied to the current Outlook profile through DatabaseSuffix,
                    // and the cleanup and consistency settings come from the options manager, with
                    // consistency cast from its option value to StoreConsistency.
                    _store = RdfTripleSqLiteCoreStore.Create(
                        new SqLiteCoreStoreSettings()
                        {
                            DatabaseSuffix = OutlookUtilities.CurrentProfileName,
                            IsDatabaseFolderCleanUpEnabled = this._optionsManager.EnableDBFolderCleanUp,
                            Consistency = (StoreConsistency)this._optionsManager.IndexerStoreConsistency,
                            IsRecreatingDatabase = databaseRecovery
                        }
                        );
                }
                catch (ReportableException exception)
                {
                    // Retries only once. With the registry flag at 0 and a corrupt database, the
                    // store is created again with IsRecreatingDatabase set to true. With the flag
                    // at 1, or with any error other than corruption, the exception is rethrown and
                    // ends InitializeServices.
                    if (exception.IsSQLiteDatabaseCorrupted() && ! databaseRecovery)
                    {
                        _store = RdfTripleSqLiteCoreStore.Create(
                            new SqLiteCoreStoreSettings()
                            {
                                DatabaseSuffix = OutlookUtilities.CurrentProfileName,
                                IsDatabaseFolderCleanUpEnabled = this._optionsManager.EnableDBFolderCleanUp,
                                Consistency = (StoreConsistency)this._optionsManager.IndexerStoreConsistency,
                                IsRecreatingDatabase = true
                            }
                            );
                    }
                    else
                    {
                        throw;
                    }
                }
                // The flag is cleared only when recreation was requested from the registry and
                // creation then succeeded. If creation rethrows above, the flag stays at 1, so the
                // next start asks for a recreate again. The in-process retry never sets or clears
                // the flag.
                if (databaseRecovery)
                {
                    RegistryUtilities.SetUserSettingsValue<int>("Indexing.DatabaseCorrupted", 0);
                }
                // Adds two statistics entries, the engine name and version joined by one space,
                // and the engine options string as it is.
                if (_store != null)
                {
                    StatisticsManager.AddProperty("Data Engine", string.Format("{0} {1}", _store.EngineName, _store.EngineVersion));
                    StatisticsManager.AddProperty("Data Engine Options", _store.EngineOptions);
                }
            }
        }

        private void InitializeIndexerService()
        {
            using (StopwatchScope.Create("InitializeIndexerService"))
            {
                LogUtilities.LogMethodInfo("Creating indexer service");

                bool enableAttachmentsIndexing = this._optionsManager.EnableAttachmentsIndexing;
                bool enableAttachmentVariants = this._optionsManager.EnableAttachmentVariants;
                var indexerStoreConsistency = this._optionsManager.IndexerStoreConsistency;

                string indexedAttachmentExtensions =
                    this._optionsManager.IndexedAttachmentExtensions;

                // Spaces and commas both separate entries, and empty pieces are dropped. For
                // example, "pdf, docx  txt" becomes ["pdf", "docx", "txt"], and an empty string
                // becomes an empty array.
                var indexedAttachmentExtensionsArray = indexedAttachmentExtensions.Split(
                    new [] {' ', ','},
                    StringSplitOptions.RemoveEmptyEntries);

                string disabledAttachmentExtensions =
                    this._optionsManager.DisabledFilterExtensions;

                // Parsed with the same separators and rules as the indexed extensions above.
                var disabledAttachmentExtensionsArray = disabledAttachmentExtensions.Split(
                    new[] { ' ', ',' },
                    StringSplitOptions.RemoveEmptyEntries);

                int indexerServiceThreadCount = this._optionsManager.IndexerServiceThreadCount;

                var indexerServiceSettings =
                    new IndexerServiceSettings(
                        enableAttachmentsIndexing,
                        enableAttachmentVariants,
                        indexedAttachmentExtensionsArray,
                        disabledAttachmentExtensionsArray,
                        IndexerServiceTestMode.None,
                        indexerServiceThreadCount);

                // Built on the store created just before it in InitializeServices, with the
                // attachment options, both extension lists, test mode None and the thread count
                // from options.
                _indexerService = RdfIndexerService.Create(
                    indexerServiceSettings, _store);
            }
        }

        private void InitializeAttributesService()
        {
            using (StopwatchScope.Create("InitializeAttributesService"))
            {
                LogUtilities.LogMethodInfo("Creating attribute service");

                int attributeServiceThreadCount = this._optionsManager.AttributeServiceThreadCount;

                var attributeServiceSettings =
                    new AttributeServiceSettings(
                        attributeServiceThreadCount);

                // Like the other services, it takes its thread count from options and is built on
                // the shared _store.
                _attributeService = RdfAttributeService.Create(
                    attributeServiceSettings, _store);
            }
        }

        private void InitializeFeedbackService()
        {
            using (StopwatchScope.Create())
            {
                LogUtilities.LogMethodInfo("Creating feedback service");
                // Takes no settings, only the shared store, so it must be created after
                // InitializeStore.
                _feedbackService = RdfFeedbackService.Create(_store);
            }
        }


        private void InitializeThrottlers()
        {
            using (StopwatchScope.Create())
            {
                LogUtilities.LogMethodInfo("Creating outlook API throttler");
                // The Outlook API throttler uses a constant delay, and DelayBeforeCalls ends up at
                // 10.
                _outlookThrottler = new ConstantThrottler();
                _outlookThrottler.DelayBeforeCalls = 0;
                _outlookThrottler.DelayBeforeCalls = 10;

                LogUtilities.LogMethodInfo("Creating indexer throttler");
                // The exponential throttler gets a range for each delay: 25 to 75 before a call
                // and 150 to 300 between calls, with 0.01 as the call counter ease-in coefficient.
                // How a delay moves inside its range is decided in ExponentialThrottler.
                _indexerThrottler = new ExponentialThrottler();
                _indexerThrottler.MinimumDelayBeforeCalls = 25;
                _indexerThrottler.MaximumDelayBeforeCalls = 75;
                _indexerThrottler.MinimumDelayBetweenCalls = 150;
                _indexerThrottler.MaximumDelayBetweenCalls = 300;
                _indexerThrottler.CallCounterEaseInCoefficient = 0.01;
            }
        }

        /// <summary>
        /// Disposes components roughly in reverse of creation: the later managers first, then the
        /// monitors, indexers, queue, crawler, UI and Outlook monitor, then the services, then the
        /// store they share, the options manager and the thread pools. The state field is not
        /// reset.
        /// </summary>
        public void Uninitialize()
        {
          using (LogMethodCheckPointScope.Create())
          {
              LogUtilities.LogMethodInfo("Disposing UI thread");
              // The UI thread is disposed before every manager, including UiManager further down.
              UserInterfaceThread.Dispose();

              // Each block below null-checks, disposes and clears its field, so components that
              // were never created by a failed or partial Initialize are skipped, and a repeated
              // call does not dispose them twice. The unconditional calls (UserInterfaceThread,
              // IndexerUtilities, the two thread pools) run on every call.
              if (_thumbnailCreatorClient != null)
              {
                  LogUtilities.LogMethodInfo("Disposing thumbnail creator client");
                  _thumbnailCreatorClient.Dispose();
                  _thumbnailCreatorClient = null;
              }

              if (_profileImageManager != null)
              {
                  LogUtilities.LogMethodInfo("Disposing profile image manager");
                  _profileImageManager.Dispose();
                  _profileImageManager = null;
              }

              if (_socialNetworkQueueManager != null)
              {
                  LogUtilities.LogMethodInfo("Disposing social netwok queue manager");
                  _socialNetworkQueueManager.Dispose();
                  _socialNetworkQueueManager = null;
              }

              if (_linkedInManager != null)
              {
                  LogUtilities.LogMethodInfo("Disposing LinkedIn manager");
                  _linkedInManager.Dispose();
                  _linkedInManager = null;
              }

              if (_facebookManager != null)
              {
                  LogUtilities.LogMethodInfo("Disposing Facebook manager");
                  _facebookManager.Dispose();
                  _facebookManager = null;
              }

              if (_outlookSettingsReportingManager != null)
              {
                  LogUtilities.LogMethodInfo("Disposing settings reporting manager");
                  _outlookSettingsReportingManager.Dispose();
                  _outlookSettingsReportingManager = null;
              }

              if (_attachmentManager != null)
              {
                  LogUtilities.LogMethodInfo("Disposing attachment manager");
                  _attachmentManager.Dispose();
                  _attachmentManager = null;
              }
                    
              if (_messageActionsManager != null)
              {
                  LogUtilities.LogMethodInfo("Disposing message actions manager");
                  _messageActionsManager.Dispose();
                  _messageActionsManager = null;
              }

              if (_updateManager != null)
              {
                  LogUtilities.LogMethodInfo("Disposing update manager");
                  _updateManager.Dispose();
                  _updateManager = null;
              }

              if (_usageLogManager != null)
              {
                  LogUtilities.LogMethodInfo("Disposing usage log manager");
                  _usageLogManager.Dispose();
                  _usageLogManager = null;
              }

              if (_errorLogManager != null)
              {
                  LogUtilities.LogMethodInfo("Disposing error log manager");
                  _errorLogManager.Dispose();
                  _errorLogManager = null;
              }

              if (_blockService != null)
              {
                  LogUtilities.LogMethodInfo("Disposing block service");
                  _blockService.Dispose();
                  _blockService = null;
              }

              // The monitors, selection indexer and synchronizer are disposed before the indexing
              // queue and its monitor, and the queue goes after its monitor.
              if (_progressMonitor != null)
              {
                  LogUtilities.LogMethodInfo("Disposing progress monitor");
                  _progressMonitor.Dispose();
                  _progressMonitor = null;
              }

              if (_indexerMonitor != null)
              {
                  LogUtilities.LogMethodInfo("Disposing indexer monitor");
                  _indexerMonitor.Dispose();
                  _indexerMonitor = null;
              }

              if (_newItemMonitor != null)
              {
                  LogUtilities.LogMethodInfo("Disposing new item monitor");
                  _newItemMonitor.Dispose();
                  _newItemMonitor = null;
              }

              if (_outlookSelectionIndexer != null)
              {
                  LogUtilities.LogMethodInfo("Disposing outlook selection indexer");
                  _outlookSelectionIndexer.Dispose();
                  _outlookSelectionIndexer = null;
              }

              if (_outlookItemSynchronizer != null)
              {
                  LogUtilities.LogMethodInfo("Disposing outlook item synchronizer");
                  _outlookItemSynchronizer.Dispose();
                  _outlookItemSynchronizer = null;
              }

              if (_outlookIndexingQueueMonitor != null)
              {
                  LogUtilities.LogMethodInfo("Disposing indexing queue monitor");
                  _outlookIndexingQueueMonitor.Dispose();
                  _outlookIndexingQueueMonitor = null;
              }

              if (_outlookIndexingQueue != null)
              {
                  LogUtilities.LogMethodInfo("Disposing indexing queue");
                  _outlookIndexingQueue.Dispose();
                  _outlookIndexingQueue = null;
              }

              if (_firstLaunchManager != null)
              {
                  LogUtilities.LogMethodInfo("Disposing first launch manager");
                  _firstLaunchManager.Dispose();
                  _firstLaunchManager = null;
              }

              if (_crawler != null)
              {
                  LogUtilities.LogMethodInfo("Disposing crawler manager");
                  _crawler.Dispose();
                  _crawler = null;
              }

              if (_folderSettingsManager != null)
              {
                  LogUtilities.LogMethodInfo("Disposing folder settings manager");
                  _folderSettingsManager.Dispose();
                  _folderSettingsManager = null;
              }

              // UiManager is disposed after the managers and monitors above, and the Outlook
              // monitor, which Initialize created before any step, follows it.
              if (_uiManager != null)
              {
                  LogUtilities.LogMethodInfo("Disposing UI manager");
                  _uiManager.Dispose();
                  _uiManager = null;
              }

              if (_outlookMonitor != null)
              {
                  LogUtilities.LogMethodInfo("Disposing Outlook monitor");
                  _outlookMonitor.Dispose();
                  _outlookMonitor = null;
              }

              LogUtilities.LogMethodInfo("Disposing indexer utilities");
              IndexerUtilities.Dispose();

              // The throttlers have no Dispose call here; their references are only dropped.
              if (_indexerThrottler != null)
              {
                  LogUtilities.LogMethodInfo("Disposing indexer throttler");
                  _indexerThrottler = null;
              }

              if (_outlookThrottler != null)
              {
                  LogUtilities.LogMethodInfo("Disposing Outlook API throttler");
                  _outlookThrottler = null;
              }

              // The services are disposed after every manager above and before _store, on which
              // all four were created.
              if (_queryService != null)
              {
                  LogUtilities.LogMethodInfo("Disposing query service");
                  _queryService.Dispose();
                  _queryService = null;
              }

              if (_attributeService != null)
              {
                  LogUtilities.LogMethodInfo("Disposing attribute service");
                  _attributeService.Dispose();
                  _attributeService = null;
              }

              if (_indexerService != null)
              {
                  LogUtilities.LogMethodInfo("Disposing indexer service");
                  _indexerService.Dispose();
                  _indexerService = null;
              }

              if (_feedbackService != null)
              {
                  LogUtilities.LogMethodInfo("Disposing feedback service");
                  _feedbackService.Dispose();
                  _feedbackService = null;
              }

              // The store goes after the query, attribute, indexer and feedback services that were
              // built on it.
              if (_store != null)
              {
                  LogUtilities.LogMethodInfo("Disposing RDF triple store");
                  _store.Dispose();
                  _store = null;
              }

              // The options manager is disposed after the store and services, whose creation read
              // their settings from it.
              if (_optionsManager != null)
              {
                  LogUtilities.LogMethodInfo("Disposing options manager");
                  _optionsManager.Dispose();
                  _optionsManager = null;
              }

              if (this.InitializationManager != null)
              {
                  this.InitializationManager.Dispose();
                  this.InitializationManager = null;
              }

              // The thread pools are shut down last, after every component above has been
              // disposed.
              LogUtilities.LogMethodInfo("Disposing thread pool");
              ThreadPoolEx.Dispose();

              LogUtilities.LogMethodInfo("Disposing STA thread pool");
              StaThreadPoolEx.Dispose();
              }
        }

        public AttachmentManager AttachmentManager
        {
            get
            {
                return (_attachmentManager);
            }
        }

        /// <summary>
        /// Set once in Initialize, read by the step registration there, and disposed and cleared in
        /// Uninitialize; the private setter keeps outside code from replacing it.
        /// </summary>
        public InitializationManager InitializationManager
        {
            get;
            private set;
        }

        /// <summary>
        /// Comes from the host context's options manager, not from _optionsManager, so it does not
        /// depend on this context's own options manager having been created or kept.
        /// </summary>
        public StateManager StateManager
        {
            get
            {
                return (HostContext.OptionsManager.StateManager);
            }
        }

        public OptionsManager OptionsManager
        {
            get
            {
                return (_optionsManager);
            }
        }

        public ThrottlerBase OutlookThrottler
        {
            get
            {
                return (_outlookThrottler);
            }
        }

        public ThrottlerBase IndexerThrottler
        {
            get
            {
                return (_indexerThrottler);
            }
        }

        public FolderSettingsManager FolderSettingsManager
        {
            get
            {
                return _folderSettingsManager;
            }
        }

        /// <summary>
        /// Settable from outside, and Uninitialize disposes whatever instance the field holds at
        /// that time, not necessarily the one InitializeServices created. The same holds for the
        /// setters of the LinkedIn, social network queue and profile image managers below.
        /// </summary>
        public FacebookManager FacebookManager
        {
            get { return _facebookManager; }
            set { _facebookManager = value; }
        }

        public LinkedInManager LinkedInManager
        {
            get { return _linkedInManager; }
            set { _linkedInManager = value; }
        }

        public SocialNetworkQueueManager SocialNetworkQueueManager
        {
            get { return _socialNetworkQueueManager; }
            set { _socialNetworkQueueManager = value; }
        }

        public IProfileImageManager ProfileImageManager
        {
            get { return _profileImageManager; }
            set { _profileImageManager = value; }
        }

        public ResourceManager ResourceManager
        {
            get
            {
                return (_resourceManager);
            }
        }

        public IQueryService QueryService
        {
            get
            {
                return (_queryService);
            }
        }

        public IIndexerService IndexerService
        {
            get
            {
                return (_indexerService);
            }
        }

        public IAttributeService AttributeService
        {
            get
            {
                return (_attributeService);
            }
        }

        public IBlockService BlockService
        {
            get
            {
                return (_blockService);
            }
        }

        public IFeedbackService FeedbackService
        {
            get
            {
                return (_feedbackService);
            }
        }

        public FeedbackController FeedbackController
        {
            get
            {
                return (_feedbackController);
            }
        }

        /// <summary>
        /// Replacing the dispatcher here also replaces the one Initialize created and configured
        /// with EnableSidebar; Uninitialize does not dispose either one.
        /// </summary>
        public EventDispatcher EventDispatcher
        {
            get
            {
                return (_eventDispatcher);
            }
            set
            {
                _eventDispatcher = value;
            }
        }

        public UiManager UiManager
        {
            get
            {
                return (_uiManager);
            }
        }

        public OutlookCrawler OutlookCrawler
        {
            get
            {
                return (_crawler);
            }
        }

        public OutlookIndexingQueue OutlookIndexingQueue
        {
            get
            {
                return (_outlookIndexingQueue);
            }
        }

        public OutlookIndexingQueueMonitor OutlookIndexingQueueMonitor
        {
            get
            {
                return (_outlookIndexingQueueMonitor);
            }
        }

        public OutlookItemSynchronizer OutlookItemSynchronizer
        {
            get
            {
                return (_outlookItemSynchronizer);
            }
        }

        public OutlookSyncProgressMonitor ProgressMonitor
        {
            get
            {
                return (_progressMonitor);
            }
        }

        public IndexerMonitor IndexerMonitor
        {
            get
            {
                return (_indexerMonitor);
            }
        }

        public UsageLogManager UsageLogManager
        {
            get
            {
                return (_usageLogManager);
            }
        }

        public UpdateManager UpdateManager
        {
            get
            {
                return (_updateManager);
            }
        }

        public MessageActionsManager MessageActionsManager
        {
            get
            {
                return (_messageActionsManager);
            }
        }

        public AddinContext HostContext
        {
            get
            {
                return _addinContext;
            }
        }

        /// <summary>
        /// Goes through HostContext, like StateManager, so it does not wait for Initialize.
        /// </summary>
        public ICommandProcessor CommandProcessor
        {
            get => HostContext.CommandProcessor;
        }

        public ThumbnailCreatorClient ThumbnailCreatorClient
        {
            get => _thumbnailCreatorClient;
        }

        /// <summary>
        /// Does nothing until the indexer service exists. The file name combines the Windows user
        /// name with the current DateTime ticks, in the form sd_&lt;user&gt;_&lt;ticks&gt;.xml, so
        /// successive dumps by the same user get different names.
        /// </summary>
        internal void DumpStatitics()
        {
            if (_indexerService != null)
            {
                string fileName = String.Format("\\\\fileserver.example\\smarterdocs\\indexStatistics\\sd_{0}_{1}.xml", Environment.UserName, DateTime.Now.Ticks);
                this._indexerService.DumpStatitics(fileName);
            }
        }

        /// <summary>
        /// Only Initialize advances this value; the order NonInitialized, Initializing, Initialized
        /// is the only path the code takes.
        /// </summary>
        private enum ApplicationContextState
        {
            NonInitialized,
            Initializing,
            Initialized
        }
    }
}
