using System.Collections.Generic;
using Priberex.Merced.Core;

namespace Priberex.Merced.Outlook.Model
{
    /// <summary>
    /// Handles the data from an address
    /// </summary>
    public class AddressNode : INode
    {
        private string _address;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddressNode"/> class.
        /// </summary>
        /// <param name="address">The address.</param>
        public AddressNode(string address)
        {
            _address = address;
        }

        #region INode Members

        /// <summary>
        /// Gets the kind.
        /// </summary>
        public NodeKind Kind
        {
            get { return NodeKind.StreetAddress; }
        }

        /// <summary>
        /// Gets the id.
        /// Address doesn't have an id. We just use its text as id.
        /// </summary>
        public Identity Id
        {
            // The id is derived from the address text on every call, so two nodes with the same
            // text have the same identity.
            get { return Identity.FromString(GetAddress()); }
        }

        /// <summary>
        /// Determines whether this instance has the property of the specified type.
        /// </summary>
        public bool Has<T>() where T : IProperty
        {
            // An address node carries no properties; every property query reports none.
            return false;
        }

        /// <summary>
        /// Gets the first property of the specified type.
        /// </summary>
        public T Get<T>() where T : IProperty
        {
            // Returns null for reference types and a zero value for value types, never throwing.
            return default(T);
        }

        /// <summary>
        /// Gets all of the node's properties of the specified type.
        /// </summary>
        public IEnumerable<T> GetAll<T>() where T : IProperty
        {
            // An iterator body, so callers get an empty sequence rather than null.
            yield break;
        }

        /// <summary>
        /// Gets all the Properties of all types in a node
        /// </summary>
        public IEnumerable<IProperty> Properties
        {
            get { yield break; }
        }

        #endregion

        /// <summary>
        /// Gets the address.
        /// </summary>
        public string GetAddress()
        {
            return _address;
        }
    }
}
