using Redemption;

namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// What a UI responsiveness test does with each message it crawls.
    /// </summary>
    public interface IUiRespTestMessageOperation
    {
        void Execute(RDOMail msg, string tempFileNamePrefix);
    }
}
