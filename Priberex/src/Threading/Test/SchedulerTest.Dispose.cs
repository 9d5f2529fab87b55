/*
 * Tests that disposing a Scheduler with queued work runs only what its threads have already
 * started and disposes the rest. Ten quick items are queued, then ten one-second items, and the
 * scheduler is disposed after 100 ms. For two threads the test expects 10 + 2 = 12 runs and 20 -
 * 12 = 8 disposals; for ten threads, 20 runs and 0 disposals.
 */
namespace Priberex.Threading.Test
{
	using System.Threading;
	using Xunit;

	public partial class SchedulerTest
	{
		#region Constants

		private const int DisposeDelayMilliseconds = 1000;
		private const int DisposeEnqueueMilliseconds = 100;

		#endregion

		#region Test methods

		private void EnqueueDispose(int threadCount)
		{
			Test t = new Test();
			using (Scheduler scheduler = new Scheduler(threadCount))
			{
				for (int i = 0; i < TotalCount; i++)
				{
					scheduler.Enqueue<Test>((self) => self.Run(0, false), t, t);
				}
				for (int i = 0; i < TotalCount; i++)
				{
					scheduler.Enqueue<Test>((self) => self.Run(DisposeDelayMilliseconds, false), t, t);
				}
				// 100 ms lets the quick items finish and each thread start one slow item before
				// Dispose runs.
				Thread.Sleep(DisposeEnqueueMilliseconds);
			}
			Assert.Equal(TotalCount + threadCount, t.RunCount);
			Assert.Equal(TotalCount * 2 - (TotalCount + threadCount), t.DisposeCount);
		}

		[Fact]
		public void EnqueueDisposeOneThread()
		{
			EnqueueDispose(1);
		}

		[Fact]
		public void EnqueueDisposeTwoThreads()
		{
			EnqueueDispose(2);
		}

		[Fact]
		public void EnqueueDisposeManyThreads()
		{
			EnqueueDispose(ManyThreadsCount);
		}

		#endregion
	}
}
