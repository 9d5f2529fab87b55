/*
 * Checks Pause and Resume. Two 250 ms items per thread are queued, and the scheduler is paused
 * after 50 ms. After one second only threadCount items have run, those already taken before the
 * pause. After Resume the second batch completes, giving 2 × threadCount runs and no disposals.
 */
namespace Priberex.Threading.Test
{
	using System.Threading;
	using Xunit;

	public partial class SchedulerTest
	{
		#region Constants

		private const int PauseDelayMilliseconds = 250;
		private const int BeforePauseMilliseconds = 50;
		private const int AfterPauseMilliseconds = 1000;
		private const int AfterResumeMilliseconds = 1000;

		#endregion

		#region Test methods

		private void PauseResume(int threadCount)
		{
			Test t = new Test();
			using (Scheduler scheduler = new Scheduler(threadCount))
			{
				Assert.False(scheduler.IsPaused);
				for (int i = 0; i < threadCount * 2; i++)
				{
					scheduler.Enqueue<Test>((self) => self.Run(PauseDelayMilliseconds, false), t, t);
				}
				Thread.Sleep(BeforePauseMilliseconds);
				// At 50 ms none of the 250 ms items has finished, so the count is still 0.
				Assert.Equal(0, t.RunCount);
				scheduler.Pause();
				Assert.True(scheduler.IsPaused);
				Thread.Sleep(AfterPauseMilliseconds);
				// Items taken before the pause still complete; the other threadCount items stay
				// queued while paused.
				Assert.Equal(threadCount, t.RunCount);
				scheduler.Resume();
				Assert.False(scheduler.IsPaused);
				Thread.Sleep(AfterResumeMilliseconds);
			}
			Assert.Equal(threadCount * 2, t.RunCount);
			Assert.Equal(0, t.DisposeCount);
		}

		[Fact]
		public void PauseResumeOneThread()
		{
			PauseResume(1);
		}

		[Fact]
		public void PauseResumeTwoThreads()
		{
			PauseResume(2);
		}

		[Fact]
		public void PauseResumeManyThreads()
		{
			PauseResume(ManyThreadsCount);
		}

		#endregion
	}
}
