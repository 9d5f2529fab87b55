using System.Drawing;

namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// Colours of a rectangle's border, two for each side: TopL is the left half of the top side,
    /// LeftB the lower half of the left side, and so on.
    /// </summary>
    public class RectangleColors
    {
        public RectangleColors()
        {
        }

        public RectangleColors(Color color)
            : this(color, color, color, color)
        {
        }

        /// <summary>
        /// Each corner colour is given to the two side halves that meet at that corner.
        /// </summary>
        public RectangleColors(Color topLeft, Color topRight, Color bottomLeft, Color bottomRight)
        {
            TopL = LeftT = topLeft;
            TopR = RightT = topRight;
            BottomL = LeftB = bottomLeft;
            BottomR = RightB = bottomRight;
        }

        public Color TopL { get; set; }
        public Color TopR { get; set; }
        public Color LeftT { get; set; }
        public Color LeftB { get; set; }
        public Color RightT { get; set; }
        public Color RightB { get; set; }
        public Color BottomL { get; set; }
        public Color BottomR { get; set; }
    }
}
