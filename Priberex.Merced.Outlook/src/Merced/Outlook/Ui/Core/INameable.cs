/*
 * Exposes a settable display name.
 */
namespace Priberex.Merced.Outlook.Ui.Core
{
    public interface INameable
    {
        string DisplayName { get; set; }
    }
}
