/*
 * Times how long a Scheduler with one or ten worker threads takes to run 100 queued items while
 * the enqueuing thread pauses in different patterns, and checks that the elapsed time falls within
 * a computed window. Each scenario hooks the shared Test object to the scheduler's OnIdle event,
 * queues items that run for NextDelayMilliseconds, flags only the last item as completing, then
 * waits and asserts that every item ran. Concrete subclasses set the per-item delay to 100, 50 or
 * 0 ms, so each scenario runs under all three delays.
 */
using System;
using System.Threading;

using Xunit;

namespace Priberex.Threading.Test
{
    public abstract class SchedulerCompletionTest : SchedulerTestBase
    {
        private const int NextSlowEnqueueMilliseconds = 100;
        /// <summary>
        /// Allowance above the lower bound for start-up and timing noise; every window is min to
        /// min + 500 ms.
        /// </summary>
        private const int EstimateBufferMilliseconds = 500;
        private const int TotalCount = 100;
        /// <summary>
        /// Worker count for the ManyThreads facts; the OneThread facts use 1.
        /// </summary>
        private const int ManyThreadsCount = 10;

        protected abstract int NextDelayMilliseconds { get; }
        private void FastEnqueue(int threadCount)
        {
            var test = new Test();
            // Items all arrive at once, so the lower bound is the work split over the threads. In
            // integer arithmetic, 100 ms with 10 threads gives 100 / 10 * 100 = 1000 ms and a
            // window of 1000 to 1500; one thread gives 10000 ms; a 0 ms delay gives 0 to 500.
            var minMilliseconds = NextDelayMilliseconds / threadCount * TotalCount;
            var maxMilliseconds = minMilliseconds + EstimateBufferMilliseconds;

            using (var scheduler = new Scheduler(threadCount))
            {
                scheduler.OnIdle += test.OnIdle;

                for (var index = 0; index < TotalCount; index++)
                {
                    // True only for index 99, the last item queued.
                    var completing = index + 1 == TotalCount;

                    scheduler.Enqueue(
                        (Test t) => t.Run(NextDelayMilliseconds, completing),
                        test,
                        test);
                }

                // Measured while the scheduler is still open; disposal happens after the range
                // check.
                var actualMilliseconds = test.WaitAndGetElapsedMilliseconds();
                Assert.InRange(actualMilliseconds, minMilliseconds, maxMilliseconds);
            }

            Assert.Equal(TotalCount, test.RunCount);
            // Checked after the using block, so the Test object must still show no disposals once
            // the scheduler has been disposed.
            Assert.Equal(0, test.DisposeCount);
        }

        private void SlowEnqueue(int threadCount)
        {
            var test = new Test();
            // A 100 ms pause after each of the 100 enqueues sets a floor of 10000 ms unless
            // per-item work is slower; with 100 ms and one thread, max(100, 100) * 100 = 10000, a
            // window of 10000 to 10500.
            var minMilliseconds = Math.Max(NextSlowEnqueueMilliseconds, NextDelayMilliseconds / threadCount) * TotalCount;
            var maxMilliseconds = minMilliseconds + EstimateBufferMilliseconds;

            using (var scheduler = new Scheduler(threadCount))
            {
                scheduler.OnIdle += test.OnIdle;

                for (var index = 0; index < TotalCount; index++)
                {
                    var completing = index + 1 == TotalCount;

                    scheduler.Enqueue(
                        (Test t) => t.Run(NextDelayMilliseconds, completing),
                        test,
                        test);

                    // The enqueuing thread sleeps here, so items arrive no faster than one every
                    // 100 ms.
                    Thread.Sleep(NextSlowEnqueueMilliseconds);
                }

                var actualMilliseconds = test.WaitAndGetElapsedMilliseconds();
                Assert.InRange(actualMilliseconds, minMilliseconds, maxMilliseconds);
            }

            Assert.Equal(TotalCount, test.RunCount);
            Assert.Equal(0, test.DisposeCount);
        }

        private void SlowFastEnqueue(int threadCount)
        {
            var test = new Test();
            // Sleeps follow only even indexes, 50 of the 100, about 5000 ms of pauses; for ten
            // threads at 100 ms, max(50, 100 / 10) * 100 = 5000.
            var minMilliseconds = Math.Max(NextSlowEnqueueMilliseconds / 2, NextDelayMilliseconds / threadCount) * TotalCount;
            var maxMilliseconds = minMilliseconds + EstimateBufferMilliseconds;

            using (var scheduler = new Scheduler(threadCount))
            {
                scheduler.OnIdle += test.OnIdle;

                for (var index = 0; index < TotalCount; index++)
                {
                    var completing = index + 1 == TotalCount;

                    scheduler.Enqueue(
                        (Test t) => t.Run(NextDelayMilliseconds, completing),
                        test,
                        test);

                    if (index % 2 == 0)
                    {
                        Thread.Sleep(NextSlowEnqueueMilliseconds);
                    }
                }

                var actualMilliseconds = test.WaitAndGetElapsedMilliseconds();
                Assert.InRange(actualMilliseconds, minMilliseconds, maxMilliseconds);
            }

            Assert.Equal(TotalCount, test.RunCount);
            Assert.Equal(0, test.DisposeCount);
        }

        private void SlowFastFastEnqueue(int threadCount)
        {
            var test = new Test();
            // index % 3 == 0 holds for 34 indexes (0, 3 up to 99), about 3400 ms of pauses; the
            // floor uses 100 / 3 = 33, giving 3300 ms.
            var minMilliseconds = Math.Max(NextSlowEnqueueMilliseconds / 3, NextDelayMilliseconds / threadCount) * TotalCount;
            var maxMilliseconds = minMilliseconds + EstimateBufferMilliseconds;

            using (var scheduler = new Scheduler(threadCount))
            {
                scheduler.OnIdle += test.OnIdle;

                for (var index = 0; index < TotalCount; index++)
                {
                    var completing = index + 1 == TotalCount;

                    scheduler.Enqueue(
                        (Test t) => t.Run(NextDelayMilliseconds, completing),
                        test,
                        test);

                    if (index % 3 == 0)
                    {
                        Thread.Sleep(NextSlowEnqueueMilliseconds);
                    }
                }

                var actualMilliseconds = test.WaitAndGetElapsedMilliseconds();
                Assert.InRange(actualMilliseconds, minMilliseconds, maxMilliseconds);
            }

            Assert.Equal(TotalCount, test.RunCount);
            Assert.Equal(0, test.DisposeCount);
        }

        private void FastSlowFastEnqueue(int threadCount)
        {
            var test = new Test();
            // (index + 1) % 3 == 0 holds for 33 indexes (2, 5 up to 98), 3300 ms of pauses, which
            // matches the 33 * 100 floor.
            var minMilliseconds = Math.Max(NextSlowEnqueueMilliseconds / 3, NextDelayMilliseconds / threadCount) * TotalCount;
            var maxMilliseconds = minMilliseconds + EstimateBufferMilliseconds;

            using (var scheduler = new Scheduler(threadCount))
            {
                scheduler.OnIdle += test.OnIdle;

                for (var index = 0; index < TotalCount; index++)
                {
                    var completing = index + 1 == TotalCount;

                    scheduler.Enqueue(
                        (Test t) => t.Run(NextDelayMilliseconds, completing),
                        test,
                        test);

                    if ((index + 1) % 3 == 0)
                    {
                        Thread.Sleep(NextSlowEnqueueMilliseconds);
                    }
                }

                var actualMilliseconds = test.WaitAndGetElapsedMilliseconds();
                Assert.InRange(actualMilliseconds, minMilliseconds, maxMilliseconds);
            }

            Assert.Equal(TotalCount, test.RunCount);
            Assert.Equal(0, test.DisposeCount);
        }

        private void FastSlowSlowEnqueue(int threadCount)
        {
            var test = new Test();
            // index % 3 != 0 holds for 66 indexes, 6600 ms of pauses; 100 * 2 / 3 is 66 in integer
            // math, so the floor is 6600 ms.
            var minMilliseconds = Math.Max(NextSlowEnqueueMilliseconds * 2 / 3, NextDelayMilliseconds / threadCount) * TotalCount;
            var maxMilliseconds = minMilliseconds + EstimateBufferMilliseconds;

            using (var scheduler = new Scheduler(threadCount))
            {
                scheduler.OnIdle += test.OnIdle;

                for (var index = 0; index < TotalCount; index++)
                {
                    var completing = index + 1 == TotalCount;

                    // Uses the two-argument Enqueue overload, and this scenario checks the run
                    // count inside the using block rather than after disposal.
                    scheduler.Enqueue((Test t) => t.Run(NextDelayMilliseconds, completing), test);

                    if (index % 3 != 0)
                    {
                        Thread.Sleep(NextSlowEnqueueMilliseconds);
                    }
                }

                var actualMilliseconds = test.WaitAndGetElapsedMilliseconds();
                Assert.InRange(actualMilliseconds, minMilliseconds, maxMilliseconds);
                Assert.Equal(TotalCount, test.RunCount);
            }
        }

        private void SlowFastSlowEnqueue(int threadCount)
        {
            var test = new Test();
            // (index + 1) % 3 != 0 holds for 67 indexes, 6700 ms of pauses, against the 6600 ms
            // floor shared with FastSlowSlowEnqueue.
            var minMilliseconds = Math.Max(NextSlowEnqueueMilliseconds * 2 / 3, NextDelayMilliseconds / threadCount) * TotalCount;
            var maxMilliseconds = minMilliseconds + EstimateBufferMilliseconds;

            using (var scheduler = new Scheduler(threadCount))
            {
                scheduler.OnIdle += test.OnIdle;

                for (var index = 0; index < TotalCount; index++)
                {
                    var completing = index + 1 == TotalCount;

                    scheduler.Enqueue(
                        (Test t) => t.Run(NextDelayMilliseconds, completing),
                        test,
                        test);

                    if ((index + 1) % 3 != 0)
                    {
                        Thread.Sleep(NextSlowEnqueueMilliseconds);
                    }
                }

                var actualMilliseconds = test.WaitAndGetElapsedMilliseconds();
                Assert.InRange(actualMilliseconds, minMilliseconds, maxMilliseconds);
            }

            Assert.Equal(TotalCount, test.RunCount);
            Assert.Equal(0, test.DisposeCount);
        }

        /// <summary>
        /// xUnit enforces Timeout only on async tests, so each fact runs its synchronous scenario
        /// through Task.Run and returns the task; 60000 ms caps each fact at one minute.
        /// </summary>
        [Fact(Timeout = 60000)]
        public System.Threading.Tasks.Task FastEnqueueOneThread() { return System.Threading.Tasks.Task.Run(() => FastEnqueue(1)); }

        [Fact(Timeout = 60000)]
        public System.Threading.Tasks.Task FastEnqueueManyThreads() { return System.Threading.Tasks.Task.Run(() => FastEnqueue(ManyThreadsCount)); }

        [Fact(Timeout = 60000)]
        public System.Threading.Tasks.Task SlowEnqueueOneThread() { return System.Threading.Tasks.Task.Run(() => SlowEnqueue(1)); }

        [Fact(Timeout = 60000)]
        public System.Threading.Tasks.Task SlowEnqueueManyThreads() { return System.Threading.Tasks.Task.Run(() => SlowEnqueue(ManyThreadsCount)); }

        [Fact(Timeout = 60000)]
        public System.Threading.Tasks.Task SlowFastEnqueueOneThread() { return System.Threading.Tasks.Task.Run(() => SlowFastEnqueue(1)); }

        [Fact(Timeout = 60000)]
        public System.Threading.Tasks.Task SlowFastEnqueueManyThreads() { return System.Threading.Tasks.Task.Run(() => SlowFastEnqueue(ManyThreadsCount)); }

        [Fact(Timeout = 60000)]
        public System.Threading.Tasks.Task SlowFastFastEnqueueOneThread() { return System.Threading.Tasks.Task.Run(() => SlowFastFastEnqueue(1)); }

        [Fact(Timeout = 60000)]
        public System.Threading.Tasks.Task SlowFastFastEnqueueManyThreads() { return System.Threading.Tasks.Task.Run(() => SlowFastFastEnqueue(ManyThreadsCount)); }

        [Fact(Timeout = 60000)]
        public System.Threading.Tasks.Task FastSlowFastEnqueueOneThread() { return System.Threading.Tasks.Task.Run(() => FastSlowFastEnqueue(1)); }

        [Fact(Timeout = 60000)]
        public System.Threading.Tasks.Task FastSlowFastEnqueueManyThreads() { return System.Threading.Tasks.Task.Run(() => FastSlowFastEnqueue(ManyThreadsCount)); }

        [Fact(Timeout = 60000)]
        public System.Threading.Tasks.Task FastSlowSlowEnqueueOneThread() { return System.Threading.Tasks.Task.Run(() => FastSlowSlowEnqueue(1)); }

        [Fact(Timeout = 60000)]
        public System.Threading.Tasks.Task FastSlowSlowEnqueueManyThreads() { return System.Threading.Tasks.Task.Run(() => FastSlowSlowEnqueue(ManyThreadsCount)); }

        [Fact(Timeout = 60000)]
        public System.Threading.Tasks.Task SlowFastSlowEnqueueOneThread() { return System.Threading.Tasks.Task.Run(() => SlowFastSlowEnqueue(1)); }

        [Fact(Timeout = 60000)]
        public System.Threading.Tasks.Task SlowFastSlowEnqueueManyThreads() { return System.Threading.Tasks.Task.Run(() => SlowFastSlowEnqueue(ManyThreadsCount)); }

    }

    /// <summary>
    /// At 100 ms per item with one thread, FastEnqueue expects 10000 to 10500 ms.
    /// </summary>
    public sealed class SchedulerCompletionTestDelay100Milliseconds : SchedulerCompletionTest
    {
        protected override int NextDelayMilliseconds
        {
            get { return 100; }
        }
    }

    /// <summary>
    /// At 50 ms with ten threads, 50 / 10 * 100 = 500 ms, so FastEnqueue expects 500 to 1000 ms.
    /// </summary>
    public sealed class SchedulerCompletionTestDelay50Milliseconds : SchedulerCompletionTest
    {
        protected override int NextDelayMilliseconds
        {
            get { return 50; }
        }
    }
    /// <summary>
    /// With no per-item delay the floors come only from the enqueue pauses, and FastEnqueue's
    /// window is 0 to 500 ms.
    /// </summary>
    public sealed class SchedulerCompletionTestNoDelay : SchedulerCompletionTest
    {
        protected override int NextDelayMilliseconds
        {
            get { return 0; }
        }
    }
}
