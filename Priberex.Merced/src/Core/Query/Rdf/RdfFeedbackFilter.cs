/*
 * Supplies a query filter that always picks one named stored statement and binds the feedback
 * threshold as its only parameter, so the store can compare feedback values against it.
 */
using System.Collections.Generic;
using Priberex.Merced.Core.Store;

namespace Priberex.Merced.Core.Query.Rdf
{
    internal sealed class RdfFeedbackFilter : RdfFilter
    {
        #region Constructors

        public RdfFeedbackFilter(RdfQueryService service, double feedbackThreshold)
        {
            _service = service;
            _feedbackThreshold = feedbackThreshold;
        }

        #endregion

        private readonly RdfQueryService _service;
        private readonly double _feedbackThreshold;

        public override bool TryGetStatement(NodeKind kind, out IStatement statement)
        {
            // The node kind is ignored: every kind gets the same resource statement, so this never
            // reports failure.
            statement = _service.Store.WithResourceStatement(RdfQueryService.FormatResourceName("EntityFeedbackObject_filter"));
            return true;
        }

        public override IEnumerable<IParameter> GetParameters()
        {
            // Yields exactly one parameter, carrying the threshold passed to the constructor.
            yield return _service.Store.WithValue("@filter_feedback_threshold", _feedbackThreshold);
        }

        public double FeedbackThreshold
        { get { return _feedbackThreshold; } }
    }
}
