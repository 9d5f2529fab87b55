using System.Drawing;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Model
{
    /// <summary>
    /// An item property shown as a column of a list: its alignment, width and text colour.
    /// </summary>
    public class ItemPropertyDisplay : ItemProperty
    {
        public static readonly Color DefaultTextColor = SystemColors.WindowText;

        public ItemPropertyDisplay(string name)
            : base(name)
        {
            TextAlign = HorizontalAlignment.Left;
            TextColor = DefaultTextColor;
        }

        public HorizontalAlignment TextAlign { get; set; }

        public int Width { get; set; }

        public Color TextColor { get; set; }

        public static new ItemPropertyDisplay FromString(string name)
        {
            return new ItemPropertyDisplay(name);
        }
    }
}
