/*
 * Checks that a disposed Scheduler rejects Pause, Resume and both Enqueue forms with
 * ObjectDisposedException, and that a second Dispose call does not throw.
 */
namespace Priberex.Threading.Test
{
	using System;
	using Xunit;

	public partial class SchedulerTest
	{
		#region Test methods

		[Fact]
		public void Disposed()
		{
			Scheduler scheduler = new Scheduler(1);
			// An empty using block disposes the scheduler immediately.
			using (scheduler)
			{
			}
			Assert.Throws<ObjectDisposedException>(() => scheduler.Pause());
			Assert.Throws<ObjectDisposedException>(() => scheduler.Resume());
			Assert.Throws<ObjectDisposedException>(() => scheduler.Enqueue(() => { }));
			Assert.Throws<ObjectDisposedException>(() => scheduler.Enqueue<int>((dummy) => { }, 0));
		}

		[Fact]
		public void DoubleDispose()
		{
			Scheduler scheduler = new Scheduler(1);
			using (scheduler)
			{
			}
			// Second Dispose on an already disposed scheduler; the test passes only if this does
			// not throw.
			scheduler.Dispose();
		}

		#endregion
	}
}
