/*
 * Holds four corner radii that are fixed once the constructor has run; GraphicsExtensions reads
 * them to fill rounded paths and to round the chosen corners of a border.
 */
namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// Radius of each corner of a rounded rectangle.
    /// </summary>
    public class CornerRadiuses
    {
        /// <summary>
        /// The arguments give the top pair, then the bottom pair, left before right, which differs
        /// from the clockwise order DrawSides takes.
        /// </summary>
        public CornerRadiuses(int leftTop, int rightTop, int leftBottom, int rightBottom)
        {
            LeftTop = leftTop;
            RightTop = rightTop;
            LeftBottom = leftBottom;
            RightBottom = rightBottom;
        }

        public int LeftTop { get; private set; }
        public int RightTop { get; private set; }
        public int LeftBottom { get; private set; }
        public int RightBottom { get; private set; }
    }
}
