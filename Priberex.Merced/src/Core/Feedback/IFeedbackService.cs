/*
 * An asynchronous-only feedback store. It sets a double for an object and subject Identity pair,
 * reads that value back, or lists every IFeedback. Each operation is a Begin/End pair, and
 * EndSetFeedback hands back an Identity.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Merced.Core.Feedback
{
  // BEGIN TAG - IFeedbackService
  public interface IFeedbackService : IDisposable
  {
    // SetFeedback
    IAsyncResult BeginSetFeedback(Identity objectId, Identity subjectId, double value, AsyncCallback callback, Object state);
    Identity EndSetFeedback(IAsyncResult ar);
    // GetFeedbackValue
    IAsyncResult BeginGetFeedbackValue(Identity objectId, Identity subjectId, AsyncCallback callback, Object state);
    double EndGetFeedbackValue(IAsyncResult ar);
    // GetFeedbacks
    IAsyncResult BeginGetFeedbacks(AsyncCallback callback, Object state);
    IEnumerable<IFeedback> EndGetFeedbacks(IAsyncResult ar);
  }
  // END TAG - IFeedbackService
}
