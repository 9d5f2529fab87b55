/*
 * A flag set with one bit per rectangle corner, so corners can be combined.
 */
using System;

namespace Priberex.Merced.Outlook.Utilities
{
    [Flags]
    public enum RectangleCorner : uint
    {
        None = 0,
        
        LeftTop = 1 << 0,
        TopRight = 1 << 1,
        RightBottom = 1 << 2,
        BottomLeft = 1 << 3,
        
        /// <summary>
        /// Each side joins its two corner bits, so Top is 1 | 2 = 3.
        /// </summary>
        Top = LeftTop | TopRight,
        Right = TopRight | RightBottom,
        Bottom = BottomLeft | RightBottom,
        Left = BottomLeft | LeftTop,
        
        All = LeftTop | TopRight | RightBottom | BottomLeft
    }
}
