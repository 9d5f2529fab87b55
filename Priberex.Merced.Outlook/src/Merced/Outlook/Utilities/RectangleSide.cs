/*
 * A flag set with one bit per rectangle side, plus named combinations of two, three or all four
 * sides.
 */
using System;

namespace Priberex.Merced.Outlook.Utilities
{
    [Flags]
    public enum RectangleSide : uint
    {
        None = 0,
        
        Left = 1 << 0,
        Right = 1 << 1,
        Top = 1 << 2,
        Bottom = 1 << 3,
        
        LeftRight = Left | Right,
        TopBottom = Top | Bottom,
        
        /// <summary>
        /// Two-side members name adjacent sides, so LeftTop is 1 | 4 = 5.
        /// </summary>
        LeftTop = Left | Top,
        TopRight = Top | Right,
        RightBottom = Right | Bottom,
        BottomLeft = Bottom | Left,
        
        LeftTopBottom = Left | Top | Bottom,
        TopLeftRight = Top | Left | Right,
        RightTopBottom = Right | Top | Bottom,
        BottomLeftRight = Bottom | Left | Right,

        /// <summary>
        /// All is 15, and each three-side member is All with exactly one bit cleared.
        /// </summary>
        All = Left | Right | Top | Bottom
    }
}
