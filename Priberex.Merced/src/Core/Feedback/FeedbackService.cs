/*
 * Declares the asynchronous contract for storing and reading feedback values as Begin/End pairs.
 * Each Begin starts an operation and returns an IAsyncResult, and that same result must be passed
 * to the matching End call to get the outcome: an id, a value or all feedbacks.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Merced.Core.Feedback
{
    public abstract class FeedbackService : Service, IFeedbackService
    {
        public abstract IAsyncResult BeginSetFeedback(Identity objectId, Identity subjectId, double value, AsyncCallback callback, object state);
        public abstract Identity EndSetFeedback(IAsyncResult ar);

        public abstract IAsyncResult BeginGetFeedbackValue(Identity objectId, Identity subjectId, AsyncCallback callback, object state);
        public abstract double EndGetFeedbackValue(IAsyncResult ar);

        public abstract IAsyncResult BeginGetFeedbacks(AsyncCallback callback, object state);
        public abstract IEnumerable<IFeedback> EndGetFeedbacks(IAsyncResult ar);
    }
}
