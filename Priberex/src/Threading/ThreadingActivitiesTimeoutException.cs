/*
 * Exception that carries the collection of threading activities it was built with, exposed as
 * Activities, and leaves the base message at its default.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Threading
{
    public sealed class ThreadingActivitiesTimeoutException : Exception
    {
        private readonly IEnumerable<IThreadingActivity> _activities;

        public ThreadingActivitiesTimeoutException(IEnumerable<IThreadingActivity> activities)
        {
            _activities = activities;
        }

        public IEnumerable<IThreadingActivity> Activities { get { return _activities; } }
    }
}
