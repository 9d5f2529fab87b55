/*
 * Spaces out calls. Under one lock, BeforeNextCall counts the call, sleeps a fixed pre-delay, then
 * sleeps whatever remains of the minimum gap since the last reset, and finally records the current
 * time. Subclasses supply both delays in milliseconds, and a negative value skips that wait.
 * Because the sleeps happen inside the lock, concurrent callers wait one after another.
 */
using System;
using System.Threading;

namespace Priberex.Merced.Outlook.Utilities
{
    public abstract class ThrottlerBase : IThrottler
    {
        /// <summary>
        /// Starts at construction, so the first call's gap is measured from when the throttler was
        /// created.
        /// </summary>
        private DateTime _lastRequestTime = DateTime.Now;
        private ulong _callCount;

        #region IThrottler Members

        public abstract int CalculateDelayBeforeCalls();
        public abstract int CalculateDelayBetweenCalls();
        public void BeforeNextCall()
        {
            lock (this)
            {
                ++CallCount;
                AssureDelayBeforeCall();
                AssureDelayBetweenCall();
                Reset();
            }
        }

        private void AssureDelayBeforeCall()
        {
            var delayBeforeCalls = CalculateDelayBeforeCalls();
            if (delayBeforeCalls >= 0)
                System.Threading.Thread.Sleep(delayBeforeCalls);
        }

        private void AssureDelayBetweenCall()
        {
            var delayBetweenCalls = CalculateDelayBetweenCalls();
            if(delayBetweenCalls >=0)
            {
                // Example: a 500 ms gap with the last reset 200 ms ago sleeps 300 ms; 600 ms ago
                // sleeps nothing. The elapsed time is clamped at 0 if the clock moved backwards.
                var lastCallAgoMs = (int)DateTime.Now.Subtract(_lastRequestTime).TotalMilliseconds;
                lastCallAgoMs = Math.Max(lastCallAgoMs, 0);
                if (delayBetweenCalls > lastCallAgoMs)
                    System.Threading.Thread.Sleep(delayBetweenCalls - lastCallAgoMs);
            }
        }

        /// <summary>
        /// Also callable on its own to restart the gap. It takes the same lock, which
        /// BeforeNextCall can re-enter because Monitor locks are reentrant.
        /// </summary>
        public void Reset()
        {
            lock(this)
            {
                _lastRequestTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Incremented under the lock in BeforeNextCall; the property itself takes no lock.
        /// </summary>
        public ulong CallCount { get { return _callCount; } set { _callCount = value; } }    

        #endregion


    }
}
