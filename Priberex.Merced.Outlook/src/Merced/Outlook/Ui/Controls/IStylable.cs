/*
 * Exposes a settable style name for controls that can be styled.
 */
namespace Priberex.Merced.Outlook.Ui.Controls
{
    public interface IStylable
    {
        string StyleName { get; set; }
    }
}
