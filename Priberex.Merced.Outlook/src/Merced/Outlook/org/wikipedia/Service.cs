/*
 * A SOAP client for a thesaurus web service. Each of the two synchronous calls packs its arguments
 * into an object array, sends them through SoapHttpClientProtocol.Invoke under its SOAP action and
 * casts the first returned element to the operation's result type. The completed-event-argument
 * classes share one base that stores an operation's results and, when they are read, throws for a
 * stored error or a cancellation before handing them out. Results is protected and no subclass
 * exposes it, so code outside the hierarchy sees only the inherited error, cancellation flag and
 * user state.
 */
namespace Priberex.Merced.Outlook.org.wikipedia {
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Web.Services;
    using System.Web.Services.Protocols;

    /// <summary>
    /// The SOAP client of the Wikipedia thesaurus service that WebUtilities.FetchWikipedia calls,
    /// with the two operations it uses. The service's address is not in the tree: set Url before a
    /// call.
    /// </summary>
    [WebServiceBinding(Name = "ServiceSoap", Namespace = "http://tempuri.org/")]
    public partial class Service : SoapHttpClientProtocol {

        /// <summary>
        /// Invoke finds this method by the name string it is given, so that string must stay
        /// identical to the C# method name. The array's order must match the parameters.
        /// </summary>
        [SoapDocumentMethod("http://tempuri.org/GetTopCandidateIDFromKeyword")]
        public uint GetTopCandidateIDFromKeyword(string keyword, string language) {
            object[] results = this.Invoke("GetTopCandidateIDFromKeyword", new object[] { keyword, language });
            // The first response element is unboxed to uint; any other boxed type throws
            // InvalidCastException.
            return (uint)results[0];
        }

        [SoapDocumentMethod("http://tempuri.org/GetThesaurusDS")]
        public DataSet GetThesaurusDS(int mode, uint id, int depth, string language) {
            object[] results = this.Invoke("GetThesaurusDS", new object[] { mode, id, depth, language });
            // This is a cast, not "as", so a response that is not a DataSet throws instead of
            // returning null.
            return (DataSet)results[0];
        }
    }

    /// <summary>
    /// The event arguments of the service's asynchronous operations, which the handler delegates
    /// beside this file name; each carries the operation's results.
    /// </summary>
    public abstract class ServiceCompletedEventArgs : AsyncCompletedEventArgs {
        /// <summary>
        /// The operation's return values in order, as the asynchronous call delivered them.
        /// </summary>
        private readonly object[] results;

        protected ServiceCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState) {
            this.results = results;
        }

        protected object[] Results {
            get {
                // If the operation failed, this throws a TargetInvocationException that wraps its
                // error; if it was cancelled, it throws an InvalidOperationException. Either way
                // the results are not returned.
                this.RaiseExceptionIfNecessary();
                return this.results;
            }
        }
    }

    /// <summary>
    /// Like every class after it, this adds only a constructor. The constructors are internal, so
    /// only this assembly creates these arguments.
    /// </summary>
    public class GetCandidateFromIDCompletedEventArgs : ServiceCompletedEventArgs {
        internal GetCandidateFromIDCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetCandidatesFromKeywordCompletedEventArgs : ServiceCompletedEventArgs {
        internal GetCandidatesFromKeywordCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetIDFromTitleCompletedEventArgs : ServiceCompletedEventArgs {
        internal GetIDFromTitleCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetIDFromTitleWithConnectCompletedEventArgs : ServiceCompletedEventArgs {
        internal GetIDFromTitleWithConnectCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetSynonymCompletedEventArgs : ServiceCompletedEventArgs {
        internal GetSynonymCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetTagCandidatesCompletedEventArgs : ServiceCompletedEventArgs {
        internal GetTagCandidatesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetTagCandidatesExperimentCompletedEventArgs : ServiceCompletedEventArgs {
        internal GetTagCandidatesExperimentCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetThesaurus4NetworkViewCompletedEventArgs : ServiceCompletedEventArgs {
        internal GetThesaurus4NetworkViewCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetThesaurusDS300CompletedEventArgs : ServiceCompletedEventArgs {
        internal GetThesaurusDS300CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetThesaurusDS4NetworkViewCompletedEventArgs : ServiceCompletedEventArgs {
        internal GetThesaurusDS4NetworkViewCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetThesaurusDSCompletedEventArgs : ServiceCompletedEventArgs {
        internal GetThesaurusDSCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetThesaurusDSFromTitlesCompletedEventArgs : ServiceCompletedEventArgs {
        internal GetThesaurusDSFromTitlesCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetTopCandidateIDFromKeywordCompletedEventArgs : ServiceCompletedEventArgs {
        internal GetTopCandidateIDFromKeywordCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
}
