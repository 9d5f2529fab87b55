/*
 * Accepts commands into a queue; the processor itself is disposable.
 */
using System;

namespace Priberex.Merced.Outlook.Commands.Core
{
    public interface ICommandProcessor : IDisposable
    {
        void QueueItem(ICommand command);
    }
}
