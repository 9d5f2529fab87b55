/*
 * Builds the parameter sequence for an eager-loading query by yielding every parameter from
 * paramList and then every extra one, keeping their order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using Priberex.Filter;
using Priberex.Fsm;
using Priberex.Merced.Core.Indexer;
using Priberex.Merced.Core.Rdf;
using Priberex.Merced.Core.Store;
using Priberex.Merced.Core.Store.Rdf;

namespace Priberex.Merced.Core.Query.Rdf
{
    public sealed partial class RdfQueryService : QueryService
    {
        #region Eager Loading Graph Walk

        /// <summary>
        /// The iterator is lazy, so nothing is read until the result is enumerated, and a null
        /// argument only throws at that point.
        /// </summary>
        private IEnumerable<IParameter> CreateParametersForEagerLoading(
            IEnumerable<IParameter> paramList, params IParameter[] otherParams)
        {
            foreach (var p in paramList)
            {
                yield return p;
            }

            foreach (var p in otherParams)
            {
                yield return p;
            }
        }
        #endregion

    }
}
