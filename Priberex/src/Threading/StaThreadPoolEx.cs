/*
 * Runs actions on a lazily created pool of STA threads. Every QueueItem overload goes to one
 * Normal-priority Scheduler with three threads, which EnsureScheduler creates on first use and
 * stores in a static slot array indexed by Priority. Dispose swaps that slot to null and disposes
 * the scheduler it held, and a later QueueItem creates a fresh one.
 * ExecuteSynchronouslyOnQueueThread wraps an action with an event so the caller blocks until it
 * has run.
 */
namespace Priberex.Threading
{
	using System;
	using System.Threading;

	public static class StaThreadPoolEx
	{
		#region Private enumerations

		private enum Priority
		{
			Normal,

			/// <summary>
			/// Not a real priority: it equals the number of priorities before it and sizes the
			/// per-priority arrays.
			/// </summary>
			Length
		}

		#endregion

		#region Private constants

		private const int NormalThreadCount = 3;

		#endregion

		#region Static fields

		private static readonly Scheduler[] __schedulers = new Scheduler[(int)Priority.Length];
		/// <summary>
		/// Thread count per priority, indexed like __schedulers; the single entry gives Normal
		/// three threads.
		/// </summary>
		private static readonly int[] ThreadCount = new int[(int)Priority.Length] { NormalThreadCount };

		#endregion

		#region Private static methods

		/// <summary>
		/// Two threads may both see null and both create a scheduler; only the first is stored,
		/// the other is disposed unused, so the slot ends up holding a single scheduler.
		/// </summary>
		private static Scheduler EnsureScheduler(Priority priority)
		{
			if (__schedulers[(int)priority] == null)
			{
				// The scheduler's threads use normal thread priority, STA apartment state, and a
				// name such as "StaThreadPoolEx#Normal".
				Scheduler scheduler = new Scheduler(ThreadCount[(int)priority], ThreadPriority.Normal, 0, ApartmentState.STA, String.Format("StaThreadPoolEx#{0}", priority));
				if (Interlocked.CompareExchange(ref __schedulers[(int)priority], scheduler, null) != null)
				{
					scheduler.Dispose();
				}
			}
			return __schedulers[(int)priority];
		}

		private static void DisposeScheduler(Priority priority)
		{
			// Exchange makes sure only one caller receives the scheduler and disposes it, even if
			// Dispose is called concurrently.
			Scheduler scheduler = Interlocked.Exchange(ref __schedulers[(int)priority], null);
			if (scheduler != null)
			{
				scheduler.Dispose();
			}
		}

		#endregion

		#region Public static methods

		public static void QueueItem(Action action)
		{
			EnsureScheduler(Priority.Normal).Enqueue(action);
		}

		public static void QueueItem(Action action, IThreadingTrace trace, TimeSpan timeout)
		{
			EnsureScheduler(Priority.Normal).Enqueue(action, null, false, trace, timeout);
		}
		
		public static void QueueItem<T>(Action<T> action, T state)
		{
			EnsureScheduler(Priority.Normal).Enqueue(action, state);
		}

		public static void QueueItem<T>(Action<T> action, T state, IThreadingTrace trace, TimeSpan timeout)
		{
			EnsureScheduler(Priority.Normal).Enqueue(action, state, null, false, trace, timeout);
		}

		/// <summary>Runs the action on a queue thread and blocks the caller until it has finished.</summary>
		public static void ExecuteSynchronouslyOnQueueThread(Action theAction)
		{
            // The using block disposes the event only after WaitOne has returned, which happens
            // after the worker's Set.
            using (AutoResetEvent signal = new AutoResetEvent(false))
			{
				Action workItemInner = new Action(() =>
					{
						try
						{
							theAction();
						}
						finally
						{
							// Set runs in finally, so the waiting caller is released even when the
							// action throws.
							signal.Set();
						}
					});
				QueueItem(workItemInner);
				signal.WaitOne();
			}
		}

		public static void Dispose()
		{
			DisposeScheduler(Priority.Normal);
		}

		#endregion
	}
}
