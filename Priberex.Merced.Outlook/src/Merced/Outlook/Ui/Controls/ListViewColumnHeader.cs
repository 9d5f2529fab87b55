/*
 * Extends a list view column header with a PropertyWidth that uses the live column Width until a
 * value of its own is assigned.
 */
using System.Windows.Forms;
using Priberex.Merced.Outlook.Ui.Controls;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    public class ListViewColumnHeader : ColumnHeader
    {
        /// <summary>
        /// -1 means no value has been assigned, so setting PropertyWidth to -1 turns the fallback
        /// back on.
        /// </summary>
        private int _propertyWidth = -1;

        public ListViewColumnHeader()
            : base()
        {
        }

        public int PropertyWidth
        {
            get
            {
                // Example: with nothing assigned and Width 120, this returns 120; after assigning
                // 80, it returns 80 whatever Width is.
                if (_propertyWidth != -1)
                {
                    return _propertyWidth;
                }
                else
                {
                    return Width;
                }
            }
            set
            {
                _propertyWidth = value;
            }
        }
    }
}
