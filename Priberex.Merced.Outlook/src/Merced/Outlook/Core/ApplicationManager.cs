/*
 * Holds the add-in context until Initialize, which builds the ApplicationContext from it and
 * initializes that context inside a logged checkpoint scope; the property stays null before then.
 * Dispose uninitializes the context and sets the property back to null, so a second Dispose, or
 * one without Initialize, does nothing.
 */
using System;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Outlook.Core
{
    /// <summary>
    /// Creates the application context for the add-in context and owns it until disposed.
    /// </summary>
    public class ApplicationManager : IDisposable
    {
        private AddinContext _addinContext;

        public ApplicationManager(AddinContext addinContext)
        {
            _addinContext = addinContext;
        }

        public ApplicationContext ApplicationContext { get; private set; }

        public void Initialize()
        {
            using (LogMethodCheckPointScope.Create())
            {
                ApplicationContext = new ApplicationContext(_addinContext);
                ApplicationContext.Initialize();
            }
        }

        public void Dispose()
        {
            using (LogMethodCheckPointScope.Create())
            {
                if (ApplicationContext != null)
                {
                    ApplicationContext.Uninitialize();
                    ApplicationContext = null;
                }
            }
        }
    }
}
