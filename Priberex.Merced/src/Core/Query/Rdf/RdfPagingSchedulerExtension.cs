/*
 * Gives a scheduler three ways to create a task whose state is an RdfQueryState wrapping the
 * caller's state with paging, and optionally ordering and filters. Every overload passes the
 * callback and asyncState through unchanged, along with an empty trace builder and
 * TimeSpan.MaxValue as the final argument.
 */
using System;
using System.Collections.Generic;
using Param = System.Diagnostics.Debug;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Core.Rdf;

namespace Priberex.Merced.Core.Query.Rdf
{
	static class RdfPagingSchedulerExtension
	{
		public static Threading.Task<RdfQueryState<TState>> CreateTask<TState>( this Threading.Scheduler scheduler, TState state, PagingSettings pagingSettings, AsyncCallback callback, object asyncState )
		{
			// Ordering is passed as null here, so this query state carries no order-by settings.
			return Threading.Task<RdfQueryState<TState>>.Create( new RdfQueryState<TState>( state, pagingSettings, null ), scheduler, callback, asyncState, Threading.ThreadingTraceBuilder.Empty, TimeSpan.MaxValue );
		}

		public static Threading.Task<RdfQueryState<TState>> CreateTask<TState>( this Threading.Scheduler scheduler, TState state, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState )
		{
			return Threading.Task<RdfQueryState<TState>>.Create( new RdfQueryState<TState>( state, pagingSettings, orderBySettings ), scheduler, callback, asyncState, Threading.ThreadingTraceBuilder.Empty, TimeSpan.MaxValue );
		}

		public static Threading.Task<RdfQueryState<TState>> CreateTask<TState>( this Threading.Scheduler scheduler, TState state, IEnumerable<IFilter> filters, PagingSettings pagingSettings, IEnumerable<OrderBySettings> orderBySettings, AsyncCallback callback, object asyncState )
		{
			// Only this overload hands filters to RdfQueryState, through its four-argument
			// constructor.
			return Threading.Task<RdfQueryState<TState>>.Create( new RdfQueryState<TState>( state, filters, pagingSettings, orderBySettings ), scheduler, callback, asyncState, Threading.ThreadingTraceBuilder.Empty, TimeSpan.MaxValue );
		}
	}
}
