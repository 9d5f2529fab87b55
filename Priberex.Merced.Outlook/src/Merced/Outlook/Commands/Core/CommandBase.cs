/*
 * Base classes for commands. Each command receives the shared application context and a new Guid
 * at construction. Execute runs the subclass's ExecuteInternal only when the subclass's Enabled
 * property is true at that moment. UiCommandBase adds only the IUiCommand marker, which
 * CommandProcessor checks to decide how to dispatch the command.
 */
using System;
using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Utilities;

namespace Priberex.Merced.Outlook.Commands.Core
{
    public abstract class CommandBase : ICommand
    {
        #region Constructors

        public CommandBase(ApplicationContext context)
        {
            Context = context;
            Id = Guid.NewGuid();
        }

        #endregion // Constructors

        #region ICommand Implementation

        public virtual void Execute()
        {
            // A disabled command does nothing when executed and raises no error, so a caller
            // cannot tell whether the work ran.
            if (Enabled)
                ExecuteInternal();
        }

        protected abstract void ExecuteInternal();

        public abstract bool Enabled { get; }

        #endregion // ICommand Implementation

        #region Properties

        public Guid Id { get; private set; }

        protected ApplicationContext Context { get; private set; }

        protected Outlook.Commands.Core.ICommandProcessor CommandProcessor
        {
            get { return Context.CommandProcessor; }
        }

        #endregion // Properties
    }

    public abstract class UiCommandBase : CommandBase, IUiCommand
    {
        public UiCommandBase(ApplicationContext context) : base(context)
        {
        }
    }
}
