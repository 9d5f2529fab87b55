/*
 * Dispatches queued commands by type: a command marked IUiCommand goes to UiUtilities.Invoke, and
 * every other command goes to ThreadPoolEx. A null command is silently dropped. The processor
 * holds no state, so Dispose has nothing to release.
 */
using System;
using Priberex.Merced.Outlook.Utilities;
using Priberex.Threading;

namespace Priberex.Merced.Outlook.Commands.Core
{
    /// <summary>
    /// Manages command queuing and execution
    /// </summary>
    public class CommandProcessor : ICommandProcessor
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public CommandProcessor()
        {
        }

        #endregion // Constructors

        #region ICommandProcessor Implementation

        public void QueueItem(ICommand command)
        {
            if (command != null)
            {
                // The check is on the marker interface, so any UiCommandBase subclass, such as the
                // sidebar toggle, takes the UiUtilities.Invoke route.
                if (command is IUiCommand)
                    UiUtilities.Invoke(command.Execute);
                else
                    ThreadPoolEx.QueueItem(command.Execute);
            }
        }

        #endregion // ICommandProcessor Implementation

        #region IDisposable Implementation

        public void Dispose()
        {
        }

        #endregion // IDisposable Implementation
    }
}
