/*
 * Tests foundation pieces on their own: the MD5 implementation, the retry section's three
 * outcomes, the scheduler and AsyncResult. MD5 is checked against standard digests and against the
 * framework's MD5. The scheduler tests cover disposal from its own work, activity tracking and
 * exception reporting. Every wait has a time limit, so a hang fails the test instead of blocking
 * the run.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Priberex.Reliability;
using Priberex.Security;
using Priberex.Threading;
using Xunit;

namespace Priberex.Tests.Foundation
{
    public class FoundationTest
    {
        [Fact]
        public void MD5AlgorithmGivesTheStandardDigestOfTheRange()
        {
            using (var md5 = new MD5Algorithm())
            {
                // An empty range must give the standard digest of empty input.
                Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", Hex(md5.ComputeHash(new byte[0], 0, 0)));
                var bytes = Encoding.ASCII.GetBytes("xxabcyy");
                // Offset 2 and count 3 select only the middle bytes of "xxabcyy", so the digest is
                // that of those three bytes and not of the whole array.
                Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Hex(md5.ComputeHash(bytes, 2, 3)));
                var longer = Enumerable.Range(0, 1000).Select(i => (byte)i).ToArray();
                // The counts sit around MD5's 64-byte blocks: 55 bytes still fit the padding and
                // length in one block, 56 need a second block, 64 fill one exactly, 119 is one
                // block plus 55, and 1000 spans many blocks.
                foreach (var count in new[] { 55, 56, 64, 119, 1000 })
                    Assert.Equal(Hex(MD5.Create().ComputeHash(longer, 0, count)), Hex(md5.ComputeHash(longer, 0, count)));
            }
        }

        [Fact]
        public void RetrySectionRetriesGivesUpOrThrowsThrough()
        {
            int calls = 0;
            Action failsTwice = () => { if (++calls <= 2) throw new InvalidOperationException(); };
            // The action throws on its first two calls and succeeds on the third; 13 means three
            // calls of the action plus a single run of the second delegate, which adds 10.
            Assert.True(new RetrySection<InvalidOperationException>(1, 100, false).Try(failsTwice, () => calls += 10));
            Assert.Equal(13, calls);

            Action alwaysFails = () => { throw new InvalidOperationException(); };
            // When every try fails, the section returns false if its last argument is false and
            // rethrows if it is true; an exception of another type than the type argument is not
            // retried but passes straight out.
            Assert.False(new RetrySection<InvalidOperationException>(1, 4, false).Try(alwaysFails));
            Assert.Throws<InvalidOperationException>(() => new RetrySection<InvalidOperationException>(1, 4, true).Try(alwaysFails));
            Assert.Throws<ArgumentException>(() => new RetrySection<InvalidOperationException>(1, 4, false).Try(() => { throw new ArgumentException(); }));
        }

        [Fact]
        public void ASchedulerDisposedFromItsOwnWorkEnds()
        {
            var scheduler = new Scheduler(1);
            using (var done = new ManualResetEvent(false))
            {
                // Dispose runs on the scheduler's own worker, and done is set only after Dispose
                // returns, so a deadlock in Dispose shows up as the 5 s wait timing out.
                scheduler.Enqueue(() => { scheduler.Dispose(); done.Set(); });
                Assert.True(done.WaitOne(5000));
            }
        }

        [Fact]
        public void SchedulerWorkRunsInsideItsActivityAndReportsItsExceptions()
        {
            var handled = new ManualResetEvent(false);
            Exception reported = null;
            string traced = null;
            // The exception handler is static and shared, so the finally block clears it again to
            // keep other tests unaffected.
            ThreadingComponent.SetExceptionHandler(e => { reported = e; handled.Set(); });
            try
            {
                using (var scheduler = new Scheduler(1))
                {
                    var trace = ThreadingTraceBuilder.Complete("work");
                    scheduler.Enqueue(() =>
                    {
                        // traced is set only if the work's own trace is among the running
                        // activities, so a null traced means the work ran outside its activity.
                        if (ThreadingComponent.AllRunningActivities.Any(a => a.Trace == trace))
                            traced = ThreadingComponent.CurrentActivity.Trace.Name;
                        throw new InvalidOperationException("boom");
                    }, null, false, trace, TimeSpan.MaxValue);
                    Assert.True(handled.WaitOne(10000));
                }
            }
            finally
            {
                ThreadingComponent.SetExceptionHandler(null);
            }
            Assert.Equal("work", traced);
            Assert.Equal("boom", reported.Message);
            // The activity belongs to the work item only, so the test thread has none once the
            // scheduler is done.
            Assert.Null(ThreadingComponent.CurrentActivity);
        }

        [Fact]
        public void AsyncResultCompletesOnceDoCallbackRuns()
        {
            IAsyncResult called = null;
            using (var ar = new AsyncResult(r => called = r, "state"))
            {
                var handle = ar.AsyncWaitHandle;
                Assert.False(ar.IsCompleted);
                Assert.False(handle.WaitOne(0));
                // The wait handle is fetched before completion, so this also checks that an
                // already handed-out handle gets signalled.
                ar.DoCallback();
                Assert.True(ar.IsCompleted);
                Assert.True(handle.WaitOne(0));
                Assert.Same(ar, called);
                Assert.Equal("state", called.AsyncState);
            }
        }

        private static string Hex(byte[] bytes)
        {
            // Two lowercase hex digits per byte, the same form as the expected digests.
            return string.Concat(bytes.Select(b => b.ToString("x2")));
        }
    }
}
