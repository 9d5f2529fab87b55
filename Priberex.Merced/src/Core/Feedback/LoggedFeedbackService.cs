/*
 * Decorates another IFeedbackService. Every member passes its arguments unchanged to the wrapped
 * service and returns that service's result. Each call runs inside a scope from
 * LogMethodInfoScope.Create, and the using block disposes the scope whether the call returns or
 * throws. The wrapper holds no state of its own, so Begin/End pairs behave as they do on the inner
 * service: the IAsyncResult a Begin call returns comes from the inner service and must be passed
 * to the matching End call.
 */
using System;
using System.Collections.Generic;
using Priberex.Merced.Utilities;

namespace Priberex.Merced.Core.Feedback
{
    public sealed class LoggedFeedbackService : IFeedbackService
    {
        /// <summary>
        /// The service is stored without a null check, so a null service makes every later call
        /// throw.
        /// </summary>
        public LoggedFeedbackService(IFeedbackService service)
        {
            using (LogMethodInfoScope.Create())
            {
                _service = service;
            }
        }

        #region IFeedbackService Members

        /// <summary>
        /// Disposing the wrapper also disposes the wrapped service, so the wrapper owns it.
        /// </summary>
        public void Dispose()
        {
            using (LogMethodInfoScope.Create())
            {
                _service.Dispose();
            }
        }

        public IAsyncResult BeginSetFeedback(Identity objectId, Identity subjectId, double value, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.BeginSetFeedback(objectId, subjectId, value, callback, state);
            }
        }

        public Identity EndSetFeedback(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndSetFeedback(ar);
            }
        }

        public IAsyncResult BeginGetFeedbackValue(Identity objectId, Identity subjectId, AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.BeginGetFeedbackValue(objectId, subjectId, callback, state);
            }
        }

        public double EndGetFeedbackValue(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetFeedbackValue(ar);
            }
        }

        public IAsyncResult BeginGetFeedbacks(AsyncCallback callback, object state)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.BeginGetFeedbacks(callback, state);
            }
        }

        public IEnumerable<IFeedback> EndGetFeedbacks(IAsyncResult ar)
        {
            using (LogMethodInfoScope.Create())
            {
                return _service.EndGetFeedbacks(ar);
            }
        }
        #endregion
        private readonly IFeedbackService _service; 
    }
}
