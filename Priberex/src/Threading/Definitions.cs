/*
 * Declares the delegate and interface shapes for Begin/End-style asynchronous steps, for
 * cancellation, and for tracing an activity as string name/value pairs.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Collections;


namespace Priberex.Threading
{
	public delegate T CompletionEndHandler<T>(IAsyncResult ar);

	public delegate IAsyncResult CompletionBeginHandler(AsyncCallback callback, object asyncState);

	public delegate IAsyncResult ContinueHandler<TState>(TState state, AsyncCallback callback, object asyncState);

	/// <summary>
	/// Turns one state value into a sequence of begin-style steps, each of which receives that same
	/// state.
	/// </summary>
	public delegate IEnumerable<ContinueHandler<TState>> ActionAndContinueHandler<TState>(TState state);

	public interface ICancelable
	{
		void Cancel();
	}

	/// <summary>
	/// Lets a pending IAsyncResult be canceled and report afterwards whether it was.
	/// </summary>
	public interface ICancelableAsyncResult : IAsyncResult
	{
		bool IsCanceled { get; }
		void Cancel();
	}

	public interface IThreadingActivity
	{
		String ComponentName { get; }
		IThreadingTrace Trace { get; }
		DateTime Started { get; }
		TimeSpan Timeout { get; }
		Thread Thread { get; }

	}

	public interface IThreadingTrace : IEnumerable<KeyValuePair<String,String>>, IEnumerable
	{
		String Name {get;}
	}
}
