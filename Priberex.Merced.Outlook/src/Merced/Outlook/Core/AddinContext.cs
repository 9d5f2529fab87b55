/*
 * Builds and tears down the add-in's shared services around one Outlook application object.
 * Initialize creates the options manager, event dispatcher and command processor first, then the
 * UI manager and application manager, each of which is handed this context so it can reach the
 * services already created. Uninitialize disposes the services in the reverse order and sets each
 * property to null. The properties have private setters, so only this class replaces them.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Holds application-wide context information.
    /// Ideally, not a singleton, but little actual benefit.
    /// </summary>
    public class AddinContext
    {
        #region Constructors

        /// <summary>
        /// Only stores the application; every other service stays null until Initialize runs.
        /// </summary>
        public AddinContext(_Application application)
        {
            this.Application = application;
        }

        #endregion

        #region Initialization and Uninitialization

        /// <summary>
        /// Initializes this object.
        /// </summary>
        public void Initialize()
        {
            // Options must exist before the UI manager is created, because AddinUiManager reads
            // Context.OptionsManager.StateManager through this context.
            this.OptionsManager = new AddinOptionsManager();
            this.EventDispatcher = new AddinEventDispatcher();
            this.CommandProcessor = new Commands.Core.CommandProcessor();
            this.UiManager = new AddinUiManager(this);
            this.UiManager.Initialize();
            this.ApplicationManager = new ApplicationManager(this);
            this.ApplicationManager.Initialize();
        }

        /// <summary>
        /// Uninitializes this object.
        /// </summary>
        public void Uninitialize()
        {
            // Reverse of creation order, so the two managers that hold this context are released
            // while the services they can reach are still set; the null checks make a second call,
            // or a call without Initialize, do nothing for members already cleared.
            if (this.ApplicationManager != null)
            {
                this.ApplicationManager.Dispose();
                this.ApplicationManager = null;
            }

            if (this.UiManager != null)
            {
                this.UiManager.Dispose();
                this.UiManager = null;
            }

            if (this.CommandProcessor != null)
            {
                this.CommandProcessor.Dispose();
                this.CommandProcessor = null;
            }

            if (this.EventDispatcher != null)
            {
                this.EventDispatcher.Dispose();
                this.EventDispatcher = null;
            }

            if (this.OptionsManager != null)
            {
                this.OptionsManager.Dispose();
                this.OptionsManager = null;
            }
        }

        #endregion

        #region Public Properties

        public _Application Application
        {
            get;
            private set;
        }

        public AddinOptionsManager OptionsManager
        {
            get;
            private set;
        }

        public AddinEventDispatcher EventDispatcher
        {
            get;
            private set;
        }

        public Commands.Core.ICommandProcessor CommandProcessor
        {
            get;
            private set;
        }

        public AddinUiManager UiManager
        {
            get;
            private set;
        }

        public ApplicationManager ApplicationManager
        {
            get;
            private set;
        }

        #endregion
    }
}
