using System;
using System.Collections.Generic;
using Priberex.Merced.Core;
using Priberex.Merced.Outlook.Model;

namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// The nodes one query returned, with what was asked for (kind, relation, search criteria) and
    /// the exception that ended the query, if any. Views and panels match it against what they show.
    /// </summary>
    public class NodeEnumerator
    {
        public NodeEnumerator(IEnumerable<INode> nodes)
            : this(nodes, NodeKind.None, RelationKind.None, string.Empty)
        {
        }

        public NodeEnumerator(IEnumerable<INode> nodes, NodeKind nodeKind, RelationKind relationKind,
            string searchCriteria)
            : this(nodes, nodeKind, relationKind, searchCriteria, null)
        {
        }

        public NodeEnumerator(IEnumerable<INode> nodes, NodeKind nodeKind, RelationKind relationKind,
            string searchCriteria, Exception exception)
        {
            Nodes = nodes ?? new List<INode>();
            NodeKind = nodeKind;
            RelationKind = relationKind;
            SearchCriteria = searchCriteria;
            Exception = exception;
        }

        public IEnumerable<INode> Nodes { get; private set; }

        public NodeKind NodeKind { get; private set; }

        public RelationKind RelationKind { get; private set; }

        public string SearchCriteria { get; private set; }

        public Exception Exception { get; private set; }
    }
}
