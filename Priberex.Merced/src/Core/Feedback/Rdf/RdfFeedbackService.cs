/*
 * Keeps feedback in an RDF triple store, with all work run through a scheduler. Each Begin method
 * only packs its arguments into a small state object and has the scheduler create a task from it.
 * The matching End method casts the IAsyncResult back to that task type, reads the state and does
 * the work. Setting builds triples and hands them to the store queue. Reading runs an embedded SQL
 * query inside a CancelableContext, so cancelling the task cancels the read-only scope. The state
 * type created in each Begin must match the cast in its End, or the cast throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priberex.Merced.Core.Rdf;
using Priberex.Merced.Core.Store;
using Priberex.Merced.Core.Store.Rdf;
using Priberex.Threading;

namespace Priberex.Merced.Core.Feedback.Rdf
{
    public sealed class RdfFeedbackService : FeedbackService
    {
        /// <summary>
        /// Carries a call's arguments from Begin to End through the task's State; the two
        /// subclasses add the object id and then the value.
        /// </summary>
        private class SubjectState
        {
            public readonly Identity SubjectId;

            public SubjectState(Identity subjectId)
            {
                SubjectId = subjectId;
            }
        }

        private class ObjectSubjectState : SubjectState
        {
            public readonly Identity ObjectId;

            public ObjectSubjectState(Identity objectId, Identity subjectId)
                : base(subjectId)
            {
                ObjectId = objectId;
            }
        }

        private class ObjectSubjectValueState : ObjectSubjectState
        {
            public readonly double Value;

            public ObjectSubjectValueState(Identity objectId, Identity subjectId, double value)
                : base(objectId, subjectId)
            {
                Value = value;
            }
        }

        /// <summary>
        /// Immutable IFeedback built from one row of the Feedbacks query.
        /// </summary>
        private class Feedback : IFeedback
        {
            public readonly INode _objectNode;
            public readonly INode _subjectNode;
            public readonly double _value;

            public Feedback(INode objectNode, INode subjectNode, double value)
            {
                _objectNode = objectNode;
                _subjectNode = subjectNode;
                _value = value;
            }

            public INode ObjectNode
            {
                get
                {
                    return _objectNode;
                }
            }

            public INode SubjectNode
            {
                get
                {
                    return _subjectNode;
                }
            }

            public double Value
            {
                get
                {
                    return _value;
                }
            }
        }

        /// <summary>
        /// Multiplied by the processor count in SchedulerThreadCount; for example, eight processors
        /// give eight scheduler threads.
        /// </summary>
        private const int SchedulerThreadCountPerProcessor = 1;
        private readonly IRdfTripleStore _store;
        /// <summary>
        /// Creates the task returned by every Begin method; its thread count is read from
        /// SchedulerThreadCount when the field initializer runs.
        /// </summary>
        private readonly Scheduler _scheduler = new Scheduler(SchedulerThreadCount, System.Threading.ThreadPriority.Normal, 0, System.Threading.ApartmentState.Unknown, "FeedbackService");

        private RdfFeedbackService(IRdfTripleStore store)
        {
            _store = store;
        }

        /// <summary>
        /// The constructor is private, so instances exist only through this factory and are handed
        /// out as IFeedbackService.
        /// </summary>
        public static IFeedbackService Create(IRdfTripleStore store)
        {
            return new RdfFeedbackService(store);
        }

        /// <summary>
        /// Only the store queue is notified here, not disposed, and that happens before the
        /// scheduler that owns the pending tasks is disposed.
        /// </summary>
        public override void Dispose()
        {
            _store.Queue.NotifyAboutToDispose();
            _scheduler.Dispose();
        }

        /// <summary>
        /// Records the arguments only; the store is not touched until EndSetFeedback.
        /// </summary>
        public override IAsyncResult BeginSetFeedback(Identity objectId, Identity subjectId, double value, AsyncCallback callback, object state)
        {
            return _scheduler.CreateTask(new ObjectSubjectValueState(objectId, subjectId, value), callback, state);
        }

        /// <summary>
        /// Builds the triples for one feedback value, hands them to the store queue and returns the
        /// id of the resource that carries the value.
        /// </summary>
        public override Identity EndSetFeedback(IAsyncResult ar)
        {
            using (var task = (Task<ObjectSubjectValueState>)ar)
            {
                var triples = new RdfTripleList();
                Identity feedbackid;
                // With an empty subject, the value goes directly on the object's own id, and no
                // separate feedback resource is created.
                if (task.State.SubjectId.IsEmpty)
                {
                    feedbackid = task.State.ObjectId;
                    triples.Add(feedbackid, RdfCoreProperty.Feedback, task.State.Value);
                }
                else
                {
                    // With a subject, the feedback resource id is hashed from the object and
                    // subject ids, typed as a feedback, and linked back to both ids as well as
                    // holding the value.
                    feedbackid = Identity.Hash(task.State.ObjectId, task.State.SubjectId);
                    triples.Add(RdfCoreClass.CreateFeedback(feedbackid));
                    triples.Add(feedbackid, RdfCoreProperty.Feedback, task.State.Value);
                    triples.Add(feedbackid, RdfCoreProperty.ObjectResourceOfFeedback, task.State.ObjectId);
                    triples.Add(feedbackid, RdfCoreProperty.SubjectResourceOfFeedback, task.State.SubjectId);
                }
                // The triples go through the store's queue; this method does not read them back
                // before returning the id.
                _store.Queue.SetTriples(triples);
                return feedbackid;
            }
        }

        public override IAsyncResult BeginGetFeedbackValue(Identity objectId, Identity subjectId, AsyncCallback callback, object state)
        {
            return _scheduler.CreateTask(new ObjectSubjectState(objectId, subjectId), callback, state);
        }

        /// <summary>
        /// The two branches match the two shapes written by EndSetFeedback: with an empty subject
        /// the query looks up by object id alone, otherwise by object id and subject id together.
        /// </summary>
        public override double EndGetFeedbackValue(IAsyncResult ar)
        {
            using (var task = (Task<ObjectSubjectState>)ar)
            using (new CancelableContext(task, _store))
            {
                var subjectId = task.State.SubjectId;
                if (subjectId.IsEmpty)
                {
                    // The store keeps the value as a double and gives it back as one.
                    return _store.SelectScalar<double>(
                        _store.WithResourceStatement(FormatResourceName("FeedbackValue")),
                        _store.WithValue("@id", task.State.ObjectId));
                }
                else
                {
                    return _store.SelectScalar<double>(
                        _store.WithResourceStatement(FormatResourceName("FeedbackSubjectValue")),
                        _store.WithValue("@object_id", task.State.ObjectId),
                        _store.WithValue("@subject_id", task.State.SubjectId));
                }
            }
        }

        public override IAsyncResult BeginGetFeedbacks(AsyncCallback callback, object state)
        {
            // No arguments are needed, so the state is a null of type object, which matches the
            // Task<object> cast in EndGetFeedbacks.
            return _scheduler.CreateTask<object>(null, callback, state);
        }

        /// <summary>
        /// Each row has seven columns: kind, id and name of the object node, the same three for the
        /// subject node, then the value.
        /// </summary>
        public override IEnumerable<IFeedback> EndGetFeedbacks(IAsyncResult ar)
        {
            using (var task = (Task<object>)ar)
            using (new CancelableContext(task, _store))
            {
                // ToArray forces the deferred Select to run while the read-only scope is still
                // open; handing out the lazy sequence would enumerate it after the using block had
                // disposed the scope.
                return _store.SelectRelations(_store.WithResourceStatement(FormatResourceName("Feedbacks")))
                    .Select(r => new Feedback(
                        new RdfNamedNode(r.Get<Identity>(0).ToKind(), r.Get<Identity>(1), r.Get<string>(2)),
                        new RdfNamedNode(r.Get<Identity>(3).ToKind(), r.Get<Identity>(4), r.Get<string>(5)),
                        r.Get<double>(6)))
                    .OfType<IFeedback>().ToArray();
            }
        }

        /// <summary>
        /// Builds an embedded resource name; for example, "Feedbacks" becomes
        /// "...Feedback.Rdf.Queries.Feedbacks.sql".
        /// </summary>
        private string FormatResourceName(string name)
        {
            return String.Format("Priberex.Merced.Core.Priberex.Merced.Core.Feedback.Rdf.Queries.{0}.sql", name);
        }

        /// <summary>
        /// Scales with the machine's processor count.
        /// </summary>
        private static int SchedulerThreadCount
        {
            get
            {
                return Environment.ProcessorCount * SchedulerThreadCountPerProcessor;
            }
        }
    }
}
