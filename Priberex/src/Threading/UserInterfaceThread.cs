/*
 * Runs work on the thread that called Initialize, through a WindowsFormsSynchronizationContext
 * created there. Invoke posts without waiting; InvokeAndWait sends and blocks, or runs inline when
 * already on that thread. Both do nothing when no context exists. __waitCount counts callers
 * blocked in Send, so Dispose, which must run on the initializing thread, pumps messages until
 * they have drained and then disposes the context. WaitForResult also pumps messages when waiting
 * on that thread, so pending sends can still run.
 */
namespace Priberex.Threading
{
	using System;
	using System.Threading;
	using System.Windows.Forms;
	using Priberex.Merced.Utilities;

	public static class UserInterfaceThread
	{
		#region Constants

		/// <summary>
		/// Managed thread ids are positive, so -1 never matches a real thread and IsCurrent is
		/// false before Initialize.
		/// </summary>
		private const int InvalidThreadId = -1;
		/// <summary>
		/// Polling interval for WaitForResult between message pumps on the UI thread.
		/// </summary>
		private const int ResultWaitTimeoutMilliseconds = 25;

		#endregion

		#region Fields

		private static WindowsFormsSynchronizationContext __context;
		private static int __threadId = InvalidThreadId;
		private static int __waitCount;

		#endregion

		#region Public static methods

		public static void Initialize()
		{
            using (LogMethodCheckPointScope.Create())
			{
				// A second Initialize is ignored, even from another thread, so the first caller's
				// thread stays the UI thread.
				if (__context == null)
				{
					__context = new WindowsFormsSynchronizationContext();
					__threadId = Thread.CurrentThread.ManagedThreadId;
				}
			}
		}

		public static void Dispose()
		{
            using (LogMethodCheckPointScope.Create())
			{
				WindowsFormsSynchronizationContext context = __context;
				// Cleared first, so Invoke calls made while draining find no context and are
				// dropped.
				__context = null;
				if (context != null)
				{
					// DoEvents lets pending Send callbacks run, which lets their callers decrement
					// __waitCount; without it this loop would never end.
					while (Thread.VolatileRead(ref __waitCount) != 0)
					{
						Application.DoEvents();
					}
					context.Dispose();
					// Checked only after the context is already disposed and cleared, so a
					// mismatch throws with the instance already torn down.
					if (!IsCurrent)
					{
						throw new InvalidOperationException("Dispose and initialization thread mismatch");
					}
					__threadId = InvalidThreadId;
				}
				else
				{
					// Reached on a second Dispose, or on Dispose without Initialize.
					throw new ObjectDisposedException("UserInterfaceThread");
				}
			}
		}

		public static bool IsCurrent
		{
			get
			{
				return (Thread.CurrentThread.ManagedThreadId == __threadId);
			}
		}

		public static void WaitForResult(IAsyncResult ar)
		{
			if (!ar.IsCompleted)
			{
				if (IsCurrent)
				{
					// Polls every 25 ms and pumps messages between waits, so work that must run on
					// this thread to complete ar can still run.
					while (!ar.AsyncWaitHandle.WaitOne(ResultWaitTimeoutMilliseconds))
					{
						Application.DoEvents();
					}
				}
				else
				{
					ar.AsyncWaitHandle.WaitOne();
				}
			}
		}

		public static void InvokeAndWait(Action action)
		{
			// Running inline avoids a Send to the current thread.
			if (IsCurrent)
			{
				action();
				return;
			}
			SynchronizationContext context;
			if (TryEnsureContext(out context))
			{
				// Counted before Send, so Dispose keeps pumping until this call has returned.
				Interlocked.Increment(ref __waitCount);
				try
				{
					context.Send(o => action(), null);
				}
				finally
				{
					Interlocked.Decrement(ref __waitCount);
				}
			}
		}

		public static void InvokeAndWait<T>(Action<T> action, T state)
		{
			if (IsCurrent)
			{
				action(state);
				return;
			}
			SynchronizationContext context;
			if (TryEnsureContext(out context))
			{
				Interlocked.Increment(ref __waitCount);
				try
				{
					// state travels as the object argument and is cast back to T in the callback.
					context.Send(o => action((T)o), state);
				}
				finally
				{
					Interlocked.Decrement(ref __waitCount);
				}
			}
		}

		public static void Invoke(Action action)
		{
			SynchronizationContext context;
			if (TryEnsureContext(out context))
			{
				// Post returns at once, so __waitCount is not touched and Dispose does not wait
				// for posted items.
				context.Post(o => action(), null);
			}
		}
		public static void Invoke<T>(Action<T> action, T state)
		{
			SynchronizationContext context;
			if (TryEnsureContext(out context))
			{
				context.Post(o => action((T)o), state);
			}
		}

		#endregion

		#region Private static methods

		private static bool TryEnsureContext(out SynchronizationContext context)
		{
			// The field is read once into the out parameter, so a concurrent Dispose cannot null
			// it between the check and the caller's use.
			context = __context;
			return (context != null);
		}

		#endregion
	}
}
