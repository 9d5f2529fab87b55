namespace Priberex.Merced.Outlook.Commands.Core
{
    /// <summary>
    /// A command that the command processor runs on the UI thread.
    /// </summary>
    public interface IUiCommand : ICommand
    {
    }
}
