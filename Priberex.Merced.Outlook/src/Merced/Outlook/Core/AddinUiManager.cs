/*
 * Holds the add-in context for UI setup. Initialize calls InitializeMenuBar and Dispose does
 * nothing, and both method bodies are empty, so the only state this class keeps is the context.
 * Its private helpers fetch the options state manager and the active explorer on every access
 * rather than caching them.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Priberex.Merced.Outlook.Commands.Core;
using Priberex.Merced.Outlook.Commands.UI;
using Priberex.Merced.Outlook.Ui.Assets;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    public class AddinUiManager : IDisposable
    {
        #region Constructors

        public AddinUiManager(AddinContext context)
        {
            this.Context = context;
        }

        #endregion

        #region Public Methods

        #region IDisposable Members

        public void Dispose()
        {
        }

        public void Initialize()
        {
            this.InitializeMenuBar();
        }

        #endregion

        #endregion

        #region Private Methods

        #region Initialization Methods

        private void InitializeMenuBar()
        {
        }

        #endregion

        #endregion

        #region Private Properties

        private AddinContext Context
        {
            get;
            set;
        }

        /// <summary>
        /// Read through the context each time, so it depends on AddinContext having created
        /// OptionsManager, which Initialize does before constructing this class.
        /// </summary>
        private StateManager StateManager
        {
            get
            {
                return this.Context.OptionsManager.StateManager;
            }
        }

        private Microsoft.Office.Interop.Outlook.Explorer ActiveExplorer
        {
            get
            {
                // Calls ActiveExplorer() on every access, so the result follows whichever explorer
                // window is active at that moment.
                return this.Context.Application.ActiveExplorer();
            }
        }

        #endregion
    }
}
