/*
 * Reserves a block of Length bytes in an extent buffer without filling it, and passes the extent
 * it is given to a callback so the owner learns where the block sits.
 */
using System;

namespace Priberex.Merced.Text
{
    #region Public Types

    public sealed class ReservedExtentAllocation : IExtentAllocation
    {
        #region Private Fields

        private readonly int _length;
        private readonly Action<Extent> _initialize;

        #endregion

        #region Public Constructors

        public ReservedExtentAllocation(int length, Action<Extent> initialize)
        {
            _length = length;
            _initialize = initialize;
        }

        #endregion

        #region Public Properties

        public int Length
        {
            get { return _length; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// The bytes are left untouched; only the extent's position and length are passed on.
        /// </summary>
        public void Initialize(byte[] bytes, Extent extent)
        {
            _initialize(extent);
        }

        #endregion
    }

    #endregion
}
