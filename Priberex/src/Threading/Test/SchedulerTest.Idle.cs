/*
 * Checks IsIdle across a burst of work. A new scheduler must be idle after 500 ms. It must not be
 * idle right after one 250 ms item per thread is queued, and it must be idle again 500 ms later.
 * In the end every item ran once and none was disposed.
 */
namespace Priberex.Threading.Test
{
	using System.Threading;
	using Xunit;

	public partial class SchedulerTest
	{
		#region Constants

		private const int IdleDelayMilliseconds = 250;
		private const int IdleEnqueueMilliseconds = 500;

		#endregion

		#region Test methods

		private void IdleState(int threadCount)
		{
			Test t = new Test();
			using (Scheduler scheduler = new Scheduler(threadCount))
			{
				Thread.Sleep(IdleEnqueueMilliseconds);
				Assert.True(scheduler.IsIdle);
				for (int i = 0; i < threadCount; i++)
				{
					scheduler.Enqueue<Test>((self) => self.Run(IdleDelayMilliseconds, false), t, t);
				}
				// Checked at once after queuing; the test expects no 250 ms item to have been
				// counted yet.
				Assert.Equal(0, t.RunCount);
				Assert.False(scheduler.IsIdle);
				// 500 ms is twice the item delay, and each thread holds exactly one item, so all
				// should be done by then.
				Thread.Sleep(IdleEnqueueMilliseconds);
				Assert.True(scheduler.IsIdle);
			}
			Assert.Equal(threadCount, t.RunCount);
			Assert.Equal(0, t.DisposeCount);
		}

		[Fact]
		public void IdleStateOneThread()
		{
			IdleState(1);
		}

		[Fact]
		public void IdleStateTwoThreads()
		{
			IdleState(2);
		}

		[Fact]
		public void IdleStateManyThreads()
		{
			IdleState(ManyThreadsCount);
		}

		#endregion
	}
}
