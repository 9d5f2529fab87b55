/*
 * Represents a node that carries only a kind and an identity, with no properties; the property
 * members are virtual so subclasses can supply some.
 */
using System.Collections.Generic;

namespace Priberex.Merced.Core.Rdf
{
    class RdfBareNode : INode
    {
        /// <summary>
        /// Shared placeholder with kind None and the empty identity.
        /// </summary>
        public static readonly RdfBareNode Null = new RdfBareNode(NodeKind.None, Identity.Empty);

        #region Constructors

        public RdfBareNode(NodeKind kind, Identity nodeId)
        {
            _kind = kind;
            _nodeId = nodeId;
        }

        #endregion

        private readonly NodeKind _kind;
        private readonly Identity _nodeId;

        public NodeKind Kind
        { get { return _kind; } }

        public Identity Id
        { get { return _nodeId; } }

        /// <summary>
        /// With no properties, Has is false and Get returns default(T), for example null for
        /// reference types.
        /// </summary>
        public virtual bool Has<T>() where T : IProperty { return false; }
        public virtual T Get<T>() where T : IProperty { return default(T); }
        public virtual IEnumerable<T> GetAll<T>() where T : IProperty { yield break; }
        public virtual IEnumerable<IProperty> Properties { get { yield break; } }
    }
}
