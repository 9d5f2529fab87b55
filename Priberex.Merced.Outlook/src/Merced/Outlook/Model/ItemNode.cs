/*
 * Wraps an item id string and a node kind as an INode that carries no properties: Has is always
 * false, Get returns default(T), and GetAll and Properties yield nothing.
 */
namespace Priberex.Merced.Outlook.Model
{
    using System.Collections.Generic;

    using Priberex.Merced.Core;

    public class ItemNode : INode
    {
        private string _itemId;
        private NodeKind _nodeKind;

        public ItemNode(string itemId, NodeKind kind)
        {
            _itemId = itemId;
            _nodeKind = kind;
        }

        #region INode Members

        public NodeKind Kind { get { return _nodeKind; } }
        /// <summary>
        /// Parsed from the stored string on every access; ItemId below returns the raw string
        /// unchanged.
        /// </summary>
        public Identity Id { get { return Identity.FromString(_itemId); } }

        public bool Has<T>() where T : IProperty
        {
            return false;
        }

        public T Get<T>() where T : IProperty
        {
            return default(T);
        }

        public IEnumerable<T> GetAll<T>() where T : IProperty
        {
            yield break;
        }

        public IEnumerable<IProperty> Properties
        {
            get { yield break; }
        }

        #endregion

        public string ItemId
        {
            get { return _itemId; }
        }
    }
}
