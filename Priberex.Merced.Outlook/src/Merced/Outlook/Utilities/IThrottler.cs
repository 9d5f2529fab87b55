/*
 * Lets a caller wait or pace itself before its next call.
 */
namespace Priberex.Merced.Outlook.Utilities
{
    public interface IThrottler
    {
        void BeforeNextCall();
    }


}
