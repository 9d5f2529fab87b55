/*
 * Exposes three boolean add-in settings as properties read from and written to one StateManager
 * under fixed string keys. Each getter passes a constant default to GetPropertyValueAsBool as its
 * fallback. Dispose releases the StateManager and clears it; the getters and setters do not check
 * for null, so they can only be used before Dispose.
 */
using System;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    public class AddinOptionsManager : IDisposable
    {
        #region Fields

        #region Constant Fields

        /// <summary>
        /// Keys under which each setting is stored; renaming one means values already stored under
        /// the old key are no longer read.
        /// </summary>
        private const string OptionEnableSidebar = "Sidebar.Enabled";
        private const string OptionEnableInOutlook2010 = "Feature.EnableInOutlook2010";
        private const string OptionIndexAllStores = "Feature.IndexAllStores";

        /// <summary>
        /// Fallbacks passed to the state manager: the sidebar and the newer-version feature default
        /// on, indexing every store defaults off.
        /// </summary>
        private const bool EnableSidebarDefault = true;
        private const bool EnableInOutlook2010Default = true;
        private const bool IndexAllStoresDefault = false;

        #endregion

        #endregion

        #region Constructors

        public AddinOptionsManager()
        {
            // Created eagerly so the properties here and AddinUiManager, which reaches it through
            // the context, share one instance.
            this.StateManager = new StateManager();
        }

        #endregion

        #region Public Methods

        #region IDisposable Members

        public void Dispose()
        {
            // The null check lets Dispose run more than once.
            if (this.StateManager != null)
            {
                this.StateManager.Dispose();
                this.StateManager = null;
            }
        }

        #endregion

        #endregion

        #region Public Properties

        public bool EnableSidebar
        {
            get
            {
                return this.StateManager.GetPropertyValueAsBool(OptionEnableSidebar, EnableSidebarDefault);
            }
            set
            {
                this.StateManager.SetPropertyValue(OptionEnableSidebar, value);
            }
        }

        public bool EnableInOutlook2010
        {
            get
            {
                return this.StateManager.GetPropertyValueAsBool(OptionEnableInOutlook2010, EnableInOutlook2010Default);
            }
            set
            {
                this.StateManager.SetPropertyValue(OptionEnableInOutlook2010, value);
            }
        }

        public bool IndexAllStores
        {
            get
            {
                return this.StateManager.GetPropertyValueAsBool(OptionIndexAllStores, IndexAllStoresDefault);
            }
            set
            {
                this.StateManager.SetPropertyValue(OptionIndexAllStores, value);
            }
        }

        /// <summary>
        /// Public so other components can use the same store for their own options.
        /// </summary>
        public StateManager StateManager
        {
            get;
            private set;
        }

        #endregion
    }
}
