namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// Paces calls with the same delays whatever the call count.
    /// </summary>
    public class ConstantThrottler : ThrottlerBase
    {
        public int DelayBeforeCalls { get; set; }

        public int DelayBetweenCalls { get; set; }

        public override int CalculateDelayBeforeCalls()
        {
            return DelayBeforeCalls;
        }

        public override int CalculateDelayBetweenCalls()
        {
            return DelayBetweenCalls;
        }
    }
}
