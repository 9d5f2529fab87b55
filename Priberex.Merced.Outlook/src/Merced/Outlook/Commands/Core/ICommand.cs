/*
 * Declares a command with an identifier, an enabled flag and an Execute method.
 */
using System;

namespace Priberex.Merced.Outlook.Commands.Core
{
    public interface ICommand
    {
        Guid Id { get; }
        bool Enabled { get; }
        void Execute();
    }
}
