namespace Priberex.Merced.Outlook.Model
{
    /// <summary>
    /// Sorts Item objects by one property, with an optional tie-break comparer. Both arguments must
    /// be Item; any other type makes the null check fail with an exception.
    /// </summary>
    public class ItemComparer : System.Collections.IComparer
    {
        #region Private interface

        /// <summary>Compares the specified items</summary>
        /// <param name="x">The first item</param>
        /// <param name="y">The second item</param>
        public int Compare(object x, object y)
        {
            Item xAsItem = x as Item;
            Item yAsItem = y as Item;

            object xPropValue = xAsItem.GetPropertyValue(Property);
            object yPropValue = yAsItem.GetPropertyValue(Property);

            int compareResult = 0;

            // Values that are null, not comparable, or of different runtime types count as equal,
            // so the order falls to SecondaryComparer.
            if (xPropValue is System.IComparable &&
                yPropValue is System.IComparable &&
                xPropValue.GetType() == yPropValue.GetType())
            {
                compareResult = (xPropValue as System.IComparable).CompareTo(yPropValue);
            }

            if (compareResult == 0 && SecondaryComparer != null)
            {
                // The secondary result is flipped along with the primary one, so a descending
                // comparer also reverses the secondary order.
                compareResult = SecondaryComparer.Compare(xAsItem, yAsItem);
            }

            return compareResult * (Ascending ? 1 : -1);
        }
        #endregion

        #region Constructors

        /// <summary>Initializes a new instance of the ItemComparer object</summary>
        /// <param name="ascending">If false, compare in descending order</param>
        /// <param name="property">The property to compare the items</param>
        public ItemComparer(bool ascending, ItemProperty property)
        {
            _ascending = ascending;
            _property = property;
        }

        #endregion

        #region Properties

        /// <summary>Gets a value indicating whether compare in ascending or descending order</summary>
        public bool Ascending
        {
            get
            {
                return _ascending;
            }
        }

        /// <summary>Gets the item property to compare</summary>
        public ItemProperty Property
        {
            get
            {
                return _property;
            }
        }

        /// <summary>Gets or sets the secondary comparer that is used if primary comparer returns 0</summary>
        public System.Collections.IComparer SecondaryComparer
        {
            get
            {
                return _secondaryComparer;
            }

            set
            {
                _secondaryComparer = value;
            }
        }

        #endregion

        #region Fields

        private readonly bool _ascending;
        private readonly ItemProperty _property;
        private System.Collections.IComparer _secondaryComparer;

        #endregion
    }
}
