/*
 * Exposes the add-in's settings as typed properties, each tied to a string key in
 * Context.StateManager. Getters call the state manager on every access and pass the matching
 * default constant, and setters write straight back, so nothing is cached in this class and a
 * value set anywhere is seen on the next read. The constructor stores the context, picks the one
 * default that depends on the Outlook version and then calls Load, while Dispose calls Save.
 * Assigning true to EnableUsageLog also raises UsageLogEnabled for listeners.
 */
namespace Priberex.Merced.Outlook.Core
{
    using System;

    using Priberex.Merced.Core.Attribute;
    using Priberex.Merced.Core.Query;
    using Outlook.Utilities;
    using Priberex.Merced.Utilities;

    /// <summary>
    /// Class responsible for storing, saving and loading Merced options.
    /// </summary>
    public class OptionsManager : IDisposable
    {
        #region Option Names

        /// <summary>
        /// Whether background update is enabled.
        /// </summary>
        /// <remarks>
        /// Not a configurable option.
        /// </remarks>
        public const bool EnableBackgroundUpdate = true;

        /// <summary>
        /// Keys used with the state manager. A value is found only under its exact key string, so
        /// renaming a key makes its property fall back to its default for settings that were stored
        /// under the old name.
        /// </summary>
        private const string OptionEnableDebugUi = "_Debug.EnableDebugUi";
        private const string OptionForceShowAllErrorsToUser = "_Debug.ForceShowAllErrorsToUser";
        private const string OptionDisableFolderMonitoring = "_Debug.DisableFolderMonitoring";
        /// <summary>
        /// Unlike the other three _Debug keys, this one backs a property that has a setter;
        /// EnableDebugUi, ForceShowAllErrorsToUser and DisableFolderMonitoring are get-only.
        /// </summary>
        private const string OptionShowExtraInfoInRelevanceDump = "_Debug.ShowExtraInfoInRelevanceDump";
        private const string OptionEnableSearchPad = "SearchPad.EnableSearchPad";
        private const string OptionEnableEntityCloudImages = "EntityCloud.EnableImages";
        private const string OptionShowIncompleteInformationAlert = "Alert.IncompleteInformation";
        private const string OptionEnableUsageLog = "UsageLog.Enabled";
        private const string OptionEnableErrorLog = "ErrorLog.Enabled";
        private const string OptionNeverRemindUsageLog = "UsageLog.NeverRemind";
        private const string OptionNeverRemindSocialMedia = "SocialMedia.NeverRemind";
        private const string OptionEnableUpdates = "Updates.Enabled";
        private const string OptionSilentUpdates = "Updates.Silent";
        private const string OptionInspectorEnableSidebar = "Inspector.EnableSidebar";
        private const string OptionInspectorExpandSidebarOnOpen = "Inspector.ExpandSidebarOnOpen";
        private const string OptionInitialIndexingComplete = "Indexing.Complete";
        private const string OptionAttachmentFileVsMemoryThresholdBytesIndexing = "Indexing.AttachmentFileVsMemoryThresholdBytes";
        private const string OptionAttachmentUseIStream = "Indexing.AttachmentUseIStream";
        private const string OptionEnableAttachmentsIndexing = "Indexing.EnableAttachments";
        private const string OptionEnablePagesIndexing = "Indexing.EnablePages";
        private const string OptionIndexedAttachmentExtensions = "Indexing.AttachmentExtensions";
        private const string OptionDisabledFilterExtensions = "Indexing.DisabledFilterExtensions";
        private const string OptionMaximumNumberOfIndexingItems = "Indexing.MaximumNumberItems";
        private const string OptionEnableDBFolderCleanUp = "Indexing.EnableDBFolderCleanUp";
        private const string OptionIndexerStoreConsistency = "Indexing.StoreConsistency";
        /// <summary>
        /// The three thread-count keys are read as ints with no range check here, so a stored 0 or
        /// negative value reaches callers unchanged.
        /// </summary>
        private const string OptionIndexerServiceThreadCount = "IndexerService.ThreadCount";
        private const string OptionAttributeServiceThreadCount = "AttributeService.ThreadCount";
        private const string OptionQueryServiceThreadCount = "QueryService.ThreadCount";
        private const string OptionEnableAnimations = "Animations.EnableAnimations";
        private const string OptionEnableAttachmentVariants = "Attachments.EnableVariants";
        private const string OptionEnableTwitter = "Feature.EnableTwitter";
        private const string OptionIsFirstLaunch = "Startup.IsFirstLaunch";
        #endregion

        #region Option Default Values

        /// <summary>
        /// Fallbacks handed to the getters on every read. Changing one alters the result wherever
        /// no value is stored under the key, without touching values that are already stored.
        /// </summary>
        private const bool EnableDebugUiDefault = false;
        private const bool ForceShowAllErrorsToUserDefault = false;
        private const bool OptionDisableFolderMonitoringDefault = false;
        private const bool EnableAttachmentVariantsDefault = false;
        private const bool ShowExtraInfoInRelevanceDumpDefault = true;
        private const bool EnableUsageLogDefault = true;
        private const bool EnableErrorLogDefault = true;
        private const bool NeverRemindUsageLogDefault = false;
        private const bool NeverRemindSocialMediaDefault = false;
        private const bool EnableUpdatesDefault = true;
        private const bool EnableSilentUpdatesDefault = false;
        private const bool InspectorEnableSidebarDefault = false;
        /// <summary>
        /// Not const, unlike its neighbours, because the constructor switches it to true on Outlook
        /// 2010; ExpandInspectorSidebarOnOpen reads this instance field.
        /// </summary>
        private bool InspectorExpandSidebarOnOpenDefault = false;
        private const bool EnableAnimationsDefault = false;
        private const bool EnableSearchPadDefault = true;

        private const int IndexerStoreConsistencyDefault = 0;
        private const bool EnableEntityCloudImagesDefault = true;
        private const bool ShowIncompleteInformationAlertDefault = true;
        private const bool InitialIndexingCompleteDefault = false;
        private const int AttachmentFileVsMemoryThresholdBytesIndexingDefault = 0;
        private const bool AttachmentUseIStreamDefault = true;
        private const bool EnableAttachmentsIndexingDefault = true;
        private const bool EnablePagesIndexingDefault = true;
        private const bool EnableDBFolderCleanUpDefault = true;
        private const bool OptionEnableTwitterDefault = false;
        private const bool OptionIsFirstLaunchDefault = true;

        private const int MaximumNumberOfIndexingItemsDefault = 1;

        /// <summary>
        /// Comma-and-space separated extension lists kept as one string; the properties return the
        /// stored string as is, and this class never splits or trims it.
        /// </summary>
        private const string IndexedAttachmentExtensionsDefault = "ppt, pptx, jpg, jpeg, png";
        private const string DisabledFilterExtensionsDefault = "jpg, jpeg, png, gif, bmp, zip, 7z, tar, gzip, gz, mov, mp3, mpeg, bin, tmp";
        #endregion

        /// <summary>
        /// Set once in the constructor and never reassigned. Every property dereferences
        /// Context.StateManager, so a null context makes each property access throw
        /// NullReferenceException.
        /// </summary>
        private ApplicationContext _context;

        /// <summary>
        /// Raised only by the EnableUsageLog setter, synchronously on the setter's thread, and only
        /// when true is assigned.
        /// </summary>
        public event EventHandler UsageLogEnabled;

        /// <summary>
        /// Needs a context whose StateManager is usable, because every property read and write goes
        /// through it as soon as construction ends.
        /// </summary>
        public OptionsManager(ApplicationContext context)
        {
            using (LogMethodCheckPointScope.Create())
            {
                _context = context;

                // Only the fallback changes: on Outlook 2010 an unset ExpandInspectorSidebarOnOpen
                // reads true, elsewhere false. A value already stored under the key is unaffected.
                if (OutlookUtilities.IsOutlook2010())
                {
                    InspectorExpandSidebarOnOpenDefault = true;
                }

                Load();
            }
        }

        /// <summary>
        /// All accessors go through this getter rather than the field, so it is the single place
        /// where the context is read.
        /// </summary>
        private ApplicationContext Context
        {
            get { return _context; }
        }

        /// <summary>
        /// Dispose options manager.
        /// </summary>
        public void Dispose()
        {
            // Only calls Save. The context and any UsageLogEnabled subscribers stay referenced,
            // and calling Dispose twice runs Save twice.
            using (LogMethodCheckPointScope.Create())
            {
                Save();
            }
        }

        #region Debug Options
        /// <summary>
        /// Enable debug UI.
        /// </summary>
        public bool EnableDebugUi { get { return Context.StateManager.GetPropertyValueAsBool(OptionEnableDebugUi, EnableDebugUiDefault); } }

        /// <summary>
        /// Like EnableDebugUi and DisableFolderMonitoring, this has no setter, so this class never
        /// changes the value; reads return what the state manager yields with false as the
        /// fallback.
        /// </summary>
        public bool ForceShowAllErrorsToUser
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionForceShowAllErrorsToUser, ForceShowAllErrorsToUserDefault); }
        }

        public bool DisableFolderMonitoring
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionDisableFolderMonitoring, OptionDisableFolderMonitoringDefault); }
        }

        public bool ShowExtraInfoInRelevanceDump
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionShowExtraInfoInRelevanceDump, ShowExtraInfoInRelevanceDumpDefault); }
            set { Context.StateManager.SetPropertyValue(OptionShowExtraInfoInRelevanceDump, value); }
        }

        public bool NeverRemindSocialMedia
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionNeverRemindSocialMedia, NeverRemindSocialMediaDefault); }
            set { Context.StateManager.SetPropertyValue(OptionNeverRemindSocialMedia, value); }
        }

        /// <summary>
        /// The property name is plural (NeverRemindUsageLogs) while the key and the default
        /// constant use the singular UsageLog, so search by key when tracing stored values.
        /// </summary>
        public bool NeverRemindUsageLogs
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionNeverRemindUsageLog, NeverRemindUsageLogDefault); }
            set { Context.StateManager.SetPropertyValue(OptionNeverRemindUsageLog, value); }
        }

        /// <summary>
        /// The setter stores the value first and raises UsageLogEnabled afterwards, so handlers
        /// that read EnableUsageLog already see true. Assigning false stores it without raising
        /// anything.
        /// </summary>
        public bool EnableUsageLog
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionEnableUsageLog, EnableUsageLogDefault); }
            set
            {
                Context.StateManager.SetPropertyValue(OptionEnableUsageLog, value);
                // Fires on every assignment of true, even when the option was already enabled, so
                // handlers run once per assignment; the null check skips raising when nobody has
                // subscribed.
                if (value && UsageLogEnabled != null)
                {
                    UsageLogEnabled(this, EventArgs.Empty);
                }
            }
        }

        public bool EnableErrorLog
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionEnableErrorLog, EnableErrorLogDefault); }
            set { Context.StateManager.SetPropertyValue(OptionEnableErrorLog, value); }
        }

        public bool EnableUpdates
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionEnableUpdates, EnableUpdatesDefault); }
            set { Context.StateManager.SetPropertyValue(OptionEnableUpdates, value); }
        }

        /// <summary>
        /// Independent of EnableUpdates: each option is stored under its own key, and neither
        /// setter touches the other.
        /// </summary>
        public bool EnableSilentUpdates
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionSilentUpdates, EnableSilentUpdatesDefault); }
            set { Context.StateManager.SetPropertyValue(OptionSilentUpdates, value); }
        }

        public bool EnableInspectorSidebar
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionInspectorEnableSidebar, InspectorEnableSidebarDefault); }
            set { Context.StateManager.SetPropertyValue(OptionInspectorEnableSidebar, value); }
        }

        public bool ExpandInspectorSidebarOnOpen
        {
            // Uses this.InspectorExpandSidebarOnOpenDefault, the only instance-field fallback, so
            // the result for an unset option depends on the Outlook version checked in the
            // constructor.
            get { return Context.StateManager.GetPropertyValueAsBool(OptionInspectorExpandSidebarOnOpen, this.InspectorExpandSidebarOnOpenDefault); }
            set { Context.StateManager.SetPropertyValue(OptionInspectorExpandSidebarOnOpen, value); }
        }

        public bool EnableAttachmentVariants
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionEnableAttachmentVariants, EnableAttachmentVariantsDefault); }
            set { Context.StateManager.SetPropertyValue(OptionEnableAttachmentVariants, value); }
        }

        /// <summary>
        /// Reads false until something assigns true, and stays true for as long as the state
        /// manager keeps the value.
        /// </summary>
        public bool InitialIndexingComplete
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionInitialIndexingComplete, InitialIndexingCompleteDefault); }
            set { Context.StateManager.SetPropertyValue(OptionInitialIndexingComplete, value); }
        }

        public bool EnableDBFolderCleanUp
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionEnableDBFolderCleanUp, EnableDBFolderCleanUpDefault); }
            set { Context.StateManager.SetPropertyValue(OptionEnableDBFolderCleanUp, value); }
        }

        /// <summary>
        /// A plain int pass-through; this class attaches no meaning to particular values and does
        /// not range-check them.
        /// </summary>
        public int IndexerStoreConsistency
        {
            get { return Context.StateManager.GetPropertyValueAsInt(OptionIndexerStoreConsistency, IndexerStoreConsistencyDefault); }
            set { Context.StateManager.SetPropertyValue(OptionIndexerStoreConsistency, value); }
        }

        public int IndexerServiceThreadCount
        {
            // The fallback is the inline literal 4, while the query and attribute thread counts
            // take theirs from QueryServiceSettings and AttributeServiceSettings, so only those
            // two follow changes in the settings classes.
            get { return Context.StateManager.GetPropertyValueAsInt(OptionIndexerServiceThreadCount, 4); }
            set { Context.StateManager.SetPropertyValue(OptionIndexerServiceThreadCount, value); }
        }

        public int QueryServiceThreadCount
        {
            get { return Context.StateManager.GetPropertyValueAsInt(OptionQueryServiceThreadCount, QueryServiceSettings.ThreadCountDefault); }
            set { Context.StateManager.SetPropertyValue(OptionQueryServiceThreadCount, value); }
        }

        public int AttributeServiceThreadCount
        {
            get { return Context.StateManager.GetPropertyValueAsInt(OptionAttributeServiceThreadCount, AttributeServiceSettings.ThreadCountDefault); }
            set { Context.StateManager.SetPropertyValue(OptionAttributeServiceThreadCount, value); }
        }

        public int MaximumNumberOfIndexingItems
        {
            get { return Context.StateManager.GetPropertyValueAsInt(OptionMaximumNumberOfIndexingItems, MaximumNumberOfIndexingItemsDefault); }
            set { Context.StateManager.SetPropertyValue(OptionMaximumNumberOfIndexingItems, value); }
        }

        /// <summary>
        /// Stored as an int, so the threshold is limited to int.MaxValue bytes. The property name
        /// drops the Indexing suffix that the key constant and the default carry.
        /// </summary>
        public int AttachmentFileVsMemoryThresholdBytes
        {
            get { return Context.StateManager.GetPropertyValueAsInt(OptionAttachmentFileVsMemoryThresholdBytesIndexing, AttachmentFileVsMemoryThresholdBytesIndexingDefault); }
            set { Context.StateManager.SetPropertyValue(OptionAttachmentFileVsMemoryThresholdBytesIndexing, value); }
        }

        public bool AttachmentUseIStream
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionAttachmentUseIStream, AttachmentUseIStreamDefault); }
            set { Context.StateManager.SetPropertyValue(OptionAttachmentUseIStream, value); }
        }

        public bool EnableAttachmentsIndexing
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionEnableAttachmentsIndexing, EnableAttachmentsIndexingDefault); }
            set { Context.StateManager.SetPropertyValue(OptionEnableAttachmentsIndexing, value); }
        }

        public bool EnablePagesIndexing
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionEnablePagesIndexing, EnablePagesIndexingDefault); }
            set { Context.StateManager.SetPropertyValue(OptionEnablePagesIndexing, value); }
        }

        public bool EnableAnimations
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionEnableAnimations, EnableAnimationsDefault); }
            set { Context.StateManager.SetPropertyValue(OptionEnableAnimations, value); }
        }

        public bool EnableSearchPad
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionEnableSearchPad, EnableSearchPadDefault); }
            set { Context.StateManager.SetPropertyValue(OptionEnableSearchPad, value); }
        }

        public bool EnableEntityCloudImages
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionEnableEntityCloudImages, EnableEntityCloudImagesDefault); }
            set { Context.StateManager.SetPropertyValue(OptionEnableEntityCloudImages, value); }
        }

        public bool ShowIncompleteInformationAlert
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionShowIncompleteInformationAlert, ShowIncompleteInformationAlertDefault); }
            set { Context.StateManager.SetPropertyValue(OptionShowIncompleteInformationAlert, value); }
        }

        /// <summary>
        /// The setter stores the string as given, with no trimming, deduplication or null check.
        /// </summary>
        public string IndexedAttachmentExtensions
        {
            get { return Context.StateManager.GetPropertyValueAsString(OptionIndexedAttachmentExtensions, IndexedAttachmentExtensionsDefault); }
            set { Context.StateManager.SetPropertyValue(OptionIndexedAttachmentExtensions, value); }
        }

        public string DisabledFilterExtensions
        {
            get { return Context.StateManager.GetPropertyValueAsString(OptionDisabledFilterExtensions, DisabledFilterExtensionsDefault); }
            set { Context.StateManager.SetPropertyValue(OptionDisabledFilterExtensions, value); }
        }

        public bool EnableTwitter
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionEnableTwitter, OptionEnableTwitterDefault); }
            set { Context.StateManager.SetPropertyValue(OptionEnableTwitter, value); }
        }

        /// <summary>
        /// Reads true until false is assigned; nothing in this class assigns it.
        /// </summary>
        public bool IsFirstLaunch
        {
            get { return Context.StateManager.GetPropertyValueAsBool(OptionIsFirstLaunch, OptionIsFirstLaunchDefault); }
            set { Context.StateManager.SetPropertyValue(OptionIsFirstLaunch, value); }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Save options
        /// </summary>
        private void Save()
        {
            // Reached only from Dispose, just as Load below is reached only from the constructor.
            using (LogMethodInfoScope.Create())
            {
            }
        }

        /// <summary>
        /// Load options
        /// </summary>
        private void Load()
        {
            using (LogMethodInfoScope.Create())
            {
            }
        }

        #endregion
    }
}
