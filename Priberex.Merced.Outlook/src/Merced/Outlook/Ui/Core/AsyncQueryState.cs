/*
 * Holds the parameters of one sidebar query (item id, node kind, relation kind, results target and
 * search criteria) and tracks at most one outstanding asynchronous request for it. The data is
 * fetched by the PageDataHandler and AllDataHandler delegates, which the owner assigns; this class
 * only decides when to call them. Each request first cancels the one in flight, so issuing a new
 * request replaces the old one. Complete clears the tracked request without cancelling it, and
 * Cancel cancels and clears it.
 */
using System;
using System.Collections.Generic;

using Priberex.Merced.Core;
using Priberex.Merced.Core.Query;
using Priberex.Merced.Outlook.Model;
using Priberex.Threading;


namespace Priberex.Merced.Outlook.Ui.Core
{
    public class AsyncQueryState
    {
        #region Constructors and Destructors

        public AsyncQueryState(string itemId, NodeKind nodeKind, RelationKind relationKind, OutlookSideBarController.ResultsTarget target, string searchCriteria)
        {
            _itemId = itemId;
            _relationKind = relationKind;
            _nodeKind = nodeKind;
            _target = target;
            _searchCriteria = searchCriteria;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Passes null filters and the search criteria given at construction.
        /// </summary>
        public void RequestFirstPageData(IEnumerable<OrderBySettings> orderBySettings)
        {
            RequestFirstPageData(null, orderBySettings, SearchCriteria);
        }

        public void RequestFirstPageData(IEnumerable<IFilter> filters, IEnumerable<OrderBySettings> orderBySettings)
        {
            RequestFirstPageData(filters, orderBySettings, SearchCriteria);
        }

        /// <summary>
        /// If PageDataHandler is null nothing happens and any request already in flight is neither
        /// cancelled nor replaced. Otherwise the old request is cancelled before the handler runs,
        /// so two results never compete for the same target.
        /// </summary>
        public void RequestFirstPageData(IEnumerable<IFilter> filters, IEnumerable<OrderBySettings> orderBySettings, string searchCriteria)
        {
            if (PageDataHandler != null)
            {
                CancelCurrentRequest();
                _currentAsyncResult = PageDataHandler(filters, orderBySettings, searchCriteria);
            }
        }

        public void RequestAllData(IEnumerable<OrderBySettings> orderBySettings)
        {
            RequestAllData(null, orderBySettings, SearchCriteria);
        }

        public void RequestAllData(IEnumerable<IFilter> filters, IEnumerable<OrderBySettings> orderBySettings)
        {
            RequestAllData(filters, orderBySettings, SearchCriteria);
        }

        /// <summary>
        /// Same flow as the page request but through AllDataHandler; both kinds share one tracked
        /// request, so a full-data request cancels a pending page request and vice versa.
        /// </summary>
        public void RequestAllData(IEnumerable<IFilter> filters, IEnumerable<OrderBySettings> orderBySettings, string searchCriteria)
        {
            if (AllDataHandler != null)
            {
                CancelCurrentRequest();
                _currentAsyncResult = AllDataHandler(filters, orderBySettings, searchCriteria);
            }
        }

        /// <summary>
        /// The argument is ignored; clearing the reference stops a later Cancel from cancelling a
        /// request that has already finished.
        /// </summary>
        public void Complete(IAsyncResult ar)
        {
            CompleteCurrentRequest();
        }

        public void Cancel()
        {
            CancelCurrentRequest();
        }

        #endregion

        #region Request Methods

        /// <summary>
        /// Only results implementing ICancelableAsyncResult are actually cancelled; any other
        /// result is just forgotten and may still run to completion.
        /// </summary>
        private void CancelCurrentRequest()
        {
            if (_currentAsyncResult != null && _currentAsyncResult is ICancelableAsyncResult)
            {
                ICancelableAsyncResult currentAsyncResult = _currentAsyncResult as ICancelableAsyncResult;

                currentAsyncResult.Cancel();
            }
            _currentAsyncResult = null;
        }

        private void CompleteCurrentRequest()
        {
            _currentAsyncResult = null;
        }

        #endregion

        #region Public Members

        public OutlookSideBarController.ResultsTarget Target
        {
            get { return _target; }
        }

        public string ItemId
        {
            get { return _itemId; }
        }

        public NodeKind NodeKind
        {
            get { return _nodeKind; }
        }

        public RelationKind RelationKind
        {
            get { return _relationKind; }
        }

        public string SearchCriteria
        {
            get { return _searchCriteria; }
        }

        public RequestPageDataHandler PageDataHandler { get; set; }

        public RequestAllDataHandler AllDataHandler { get; set; }


        #endregion

        #region Private Members

        private OutlookSideBarController.ResultsTarget _target;
        private string _itemId;
        private NodeKind _nodeKind;
        private RelationKind _relationKind;
        private string _searchCriteria;
        /// <summary>
        /// The result returned by the last handler call, or null when nothing is pending.
        /// </summary>
        private IAsyncResult _currentAsyncResult;

        #endregion

        /// <summary>
        /// Handlers return the IAsyncResult that Cancel and Complete later act on.
        /// </summary>
        public delegate IAsyncResult RequestAllDataHandler(IEnumerable<IFilter> filters, IEnumerable<OrderBySettings> orderBySettings, string searchCriteria);

        public delegate IAsyncResult RequestPageDataHandler(IEnumerable<IFilter> filters, IEnumerable<OrderBySettings> orderBySettings, string searchCriteria);
    }
}
