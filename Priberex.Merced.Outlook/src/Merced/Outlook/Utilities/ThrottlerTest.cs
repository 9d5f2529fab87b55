/*
 * xUnit tests for two throttlers. A ConstantThrottler must return its configured delays at call
 * counts from 0 to 999,950 in steps of 50. An ExponentialThrottler, set up with minimums, maximums
 * and an ease-in coefficient, must return the delays tabulated for each call count. One instance
 * is reused across all call counts, so results must depend only on CallCount and the settings.
 */
using Xunit;

namespace Priberex.Merced.Outlook.Utilities {
    public sealed class ThrottlerTest {

        private const int DelayBeforeCalls =
            100;

        private const int DelayBetweenCalls =
            250;

        private const int MinimumDelayBeforeCalls =
            10;

        private const int MaximumDelayBeforeCalls =
            500;

        private const int MinimumDelayBetweenCalls =
            25;

        private const int MaximumDelayBetweenCalls =
            1000;

        private const double CallCounterEaseInCoefficient =
            .01;

        /// <summary>
        /// Each row is {call count, expected delay before calls, expected delay between calls};
        /// e.g. count 100 expects 153 and 310. Constants in the first column serve only as call
        /// counts. Across these rows the expected values climb from the minimums toward, but stay
        /// below, the maximums of 500 and 1000.
        /// </summary>
        private static int[][] TestExponentialThrottlerData =
        {
            new[] {0, MinimumDelayBeforeCalls, MinimumDelayBetweenCalls},
            new[] {DelayBeforeCalls, 153, 310},
            new[] {200, 255, 512},
            new[] {300, 326, 655},
            new[] {400, 377, 756},
            new[] {MaximumDelayBeforeCalls, 413, 827},
            new[] {600, 438, 878},
            new[] {700, 456, 913},
            new[] {800, 469, 939},
            new[] {900, 478, 956},
            new[] {MaximumDelayBetweenCalls, 484, 969},
            new[] {1100, 489, 978},
        };

        [Fact]
        public void TestConstantThrottler() {

            var throttler = new ConstantThrottler();
            throttler.DelayBeforeCalls = DelayBeforeCalls;
            throttler.DelayBetweenCalls = DelayBetweenCalls;
            // 20,000 iterations; the delays must not change with the call count.
            for (ulong i = 0; i < 1000000; i += 50) {
                throttler.CallCount = i;
                Assert.Equal(DelayBeforeCalls, throttler.CalculateDelayBeforeCalls());
                Assert.Equal(DelayBetweenCalls, throttler.CalculateDelayBetweenCalls());
            }

        }

        [Fact]
        public void TestExponentialThrottler() {

            var throttler = new ExponentialThrottler();
            throttler.MinimumDelayBeforeCalls = MinimumDelayBeforeCalls;
            throttler.MaximumDelayBeforeCalls = MaximumDelayBeforeCalls;
            throttler.MinimumDelayBetweenCalls = MinimumDelayBetweenCalls;
            throttler.MaximumDelayBetweenCalls = MaximumDelayBetweenCalls;
            throttler.CallCounterEaseInCoefficient = CallCounterEaseInCoefficient;

            foreach (var row in TestExponentialThrottlerData) {
                // Call counts are ulong; the int table values are widened.
                throttler.CallCount = (ulong)row[0];
                Assert.Equal(row[1], throttler.CalculateDelayBeforeCalls());
                Assert.Equal(row[2], throttler.CalculateDelayBetweenCalls());
            }

        }

    }
}
