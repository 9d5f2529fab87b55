/*
 * Adds overloads to Scheduler that build a Task<TState> from a state object, a completion callback
 * and its async state. Four families differ in the work they attach: nothing, Action handlers,
 * ContinueHandler handlers, or ActionAndContinueHandler handlers. Within each family, shorter
 * overloads fill in the missing arguments one at a time, defaulting the trace to the shared empty
 * trace and the timeout to TimeSpan.MaxValue. A single handler is wrapped in a one-element array,
 * so every call ends in one of the Task<TState>.Create overloads.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Threading
{
    public static class SchedulerExtension
    {
        /// <summary>
        /// Without a trace argument, every task gets the same ThreadingTraceBuilder.Empty instance
        /// rather than a trace built from the current activity.
        /// </summary>
        public static Task<TState> CreateTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState)
        {
            return CreateTask(scheduler, state, callback, asyncState, ThreadingTraceBuilder.Empty);
        }

        public static Task<TState> CreateTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                        IThreadingTrace trace)
        {
            // TimeSpan.MaxValue is the timeout used by every overload that omits one.
            return CreateTask(scheduler, state, callback, asyncState, trace, TimeSpan.MaxValue);
        }

        public static Task<TState> CreateTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                        IThreadingTrace trace, TimeSpan timeout)
        {
            // The receiver scheduler moves to the second position here, matching Create's
            // parameter order; no handler is attached in this family.
            return Task<TState>.Create(state, scheduler, callback, asyncState, trace, timeout);
        }

        public static Task<TState> CreateActionTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                            Action<TState> handler)
        {
            return CreateActionTask(scheduler, state, callback, asyncState, handler, ThreadingTraceBuilder.Empty);
        }

        public static Task<TState> CreateActionTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                            Action<TState> handler, IThreadingTrace trace)
        {
            return CreateActionTask(scheduler, state, callback, asyncState, handler, trace, TimeSpan.MaxValue);
        }

        public static Task<TState> CreateActionTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                            Action<TState> handler, IThreadingTrace trace, TimeSpan timeout)
        {
            // A null handler becomes a one-element array holding null, not a null sequence.
            return CreateActionTask(scheduler, state, callback, asyncState, new Action<TState>[] { handler }, trace, timeout);
        }

        /// <summary>
        /// The handler sequence is passed on without being copied or enumerated here, so a lazy
        /// sequence is enumerated, if at all, by Task&lt;TState&gt;.Create.
        /// </summary>
        public static Task<TState> CreateActionTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                            IEnumerable<Action<TState>> handlers)
        {
            return CreateActionTask(scheduler, state, callback, asyncState, handlers, ThreadingTraceBuilder.Empty);
        }

        public static Task<TState> CreateActionTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                            IEnumerable<Action<TState>> handlers, IThreadingTrace trace)
        {
            return CreateActionTask(scheduler, state, callback, asyncState, handlers, trace, TimeSpan.MaxValue);
        }

        public static Task<TState> CreateActionTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                            IEnumerable<Action<TState>> handlers, IThreadingTrace trace, TimeSpan timeout)
        {
            // The element type of handlers decides which Task<TState>.Create overload the compiler
            // binds. The continue and action-and-continue families reach their own Create
            // overloads the same way.
            return Task<TState>.Create(state, scheduler, callback, asyncState, handlers, trace, timeout);
        }

        /// <summary>
        /// Same chain as the Action family, but for ContinueHandler&lt;TState&gt; handlers.
        /// </summary>
        public static Task<TState> CreateContinueTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                                ContinueHandler<TState> handler)
        {
            return CreateContinueTask(scheduler, state, callback, asyncState, handler, ThreadingTraceBuilder.Empty);
        }

        public static Task<TState> CreateContinueTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                                ContinueHandler<TState> handler, IThreadingTrace trace)
        {
            return CreateContinueTask(scheduler, state, callback, asyncState, handler, trace, TimeSpan.MaxValue);
        }

        public static Task<TState> CreateContinueTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                                ContinueHandler<TState> handler, IThreadingTrace trace, TimeSpan timeout)
        {
            // The array's element type makes this call bind to the sequence overload of
            // CreateContinueTask rather than to this one.
            return CreateContinueTask(scheduler, state, callback, asyncState, new ContinueHandler<TState>[] { handler }, trace, timeout);
        }

        /// <summary>
        /// Defaults the trace here; the next overload then defaults the timeout.
        /// </summary>
        public static Task<TState> CreateContinueTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                                IEnumerable<ContinueHandler<TState>> handlers)
        {
            return CreateContinueTask(scheduler, state, callback, asyncState, handlers, ThreadingTraceBuilder.Empty);
        }

        public static Task<TState> CreateContinueTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                                IEnumerable<ContinueHandler<TState>> handlers, IThreadingTrace trace)
        {
            return CreateContinueTask(scheduler, state, callback, asyncState, handlers, trace, TimeSpan.MaxValue);
        }

        public static Task<TState> CreateContinueTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                                IEnumerable<ContinueHandler<TState>> handlers, IThreadingTrace trace, TimeSpan timeout)
        {
            return Task<TState>.Create(state, scheduler, callback, asyncState, handlers, trace, timeout);
        }

        /// <summary>
        /// Same chain again, for ActionAndContinueHandler&lt;TState&gt; handlers.
        /// </summary>
        public static Task<TState> CreateActionAndContinueTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                               ActionAndContinueHandler<TState> handler)
        {
            return CreateActionAndContinueTask(scheduler, state, callback, asyncState, handler, ThreadingTraceBuilder.Empty);
        }

        public static Task<TState> CreateActionAndContinueTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                               ActionAndContinueHandler<TState> handler, IThreadingTrace trace)
        {
            return CreateActionAndContinueTask(scheduler, state, callback, asyncState, handler, trace, TimeSpan.MaxValue);
        }

        public static Task<TState> CreateActionAndContinueTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                               ActionAndContinueHandler<TState> handler, IThreadingTrace trace, TimeSpan timeout)
        {
            // Wrapping in an array moves the call onto the sequence overloads, which are the only
            // ones in this family that call Task<TState>.Create.
            return CreateActionAndContinueTask(scheduler, state, callback, asyncState, new ActionAndContinueHandler<TState>[] { handler }, trace, timeout);
        }

        public static Task<TState> CreateActionAndContinueTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                               IEnumerable<ActionAndContinueHandler<TState>> handlers)
        {
            return CreateActionAndContinueTask(scheduler, state, callback, asyncState, handlers, ThreadingTraceBuilder.Empty);
        }

        public static Task<TState> CreateActionAndContinueTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                               IEnumerable<ActionAndContinueHandler<TState>> handlers, IThreadingTrace trace)
        {
            return CreateActionAndContinueTask(scheduler, state, callback, asyncState, handlers, trace, TimeSpan.MaxValue);
        }

        public static Task<TState> CreateActionAndContinueTask<TState>(this Scheduler scheduler, TState state, AsyncCallback callback, Object asyncState,
                                                               IEnumerable<ActionAndContinueHandler<TState>> handlers, IThreadingTrace trace, TimeSpan timeout)
        {
            // Arguments reach Create in the order state, scheduler, callback, asyncState,
            // handlers, trace, timeout, as in the other families.
            return Task<TState>.Create(state, scheduler, callback, asyncState, handlers, trace, timeout);
        }
    }
}
