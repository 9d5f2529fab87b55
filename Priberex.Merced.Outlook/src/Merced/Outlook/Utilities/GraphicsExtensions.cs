/*
 * Draws rounded rectangles and highlighted text. Filling builds one closed GraphicsPath from four
 * corner arcs. Border drawing goes through DrawSides, which decides for each corner whether it is
 * rounded, draws each chosen side as two half lines and then adds the arcs. The two
 * DrawRectangleEx overloads differ only in the pen lookup they pass: one creates eight pens from
 * RectangleColors and disposes them afterwards, the other returns one caller-owned pen for every
 * index. Text drawing turns a search string into character ranges, fills their measured regions
 * and then draws the text over them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Priberex.Merced.Core.Query;

namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// Drawing of rounded rectangles whose sides and corners are chosen one by one, and of text
    /// with highlighted ranges.
    /// </summary>
    public static class GraphicsExtensions
    {
        public static void FillRectangleEx(this Graphics graphics, Brush brush, Rectangle rect, CornerRadiuses radiuses)
        {
            // CreateRoundedPath hands a new path to its caller, so it is disposed here once
            // filling is done.
            using (GraphicsPath path = CreateRoundedPath(rect, radiuses))
            {
                graphics.FillPath(brush, path);
            }
        }

        /// <summary>
        /// Draws the chosen sides, each half in its own colour; a chosen corner is rounded with
        /// its radius where both of its sides are drawn.
        /// </summary>
        public static void DrawRectangleEx(this Graphics graphics, RectangleColors colors, Rectangle rect, int width,
            CornerRadiuses radiuses, RectangleSide sides, RectangleCorner corners)
        {
            // The order must match DrawSides' pen indices 0 to 7, clockwise from the top-left
            // half.
            Color[] halves = { colors.TopL, colors.TopR, colors.RightT, colors.RightB, colors.BottomR, colors.BottomL, colors.LeftB, colors.LeftT };
            Pen[] pens = Array.ConvertAll(halves, color => new Pen(color, width));
            // The finally block disposes all eight pens even when drawing throws.
            try
            {
                // The radii are passed clockwise (left-top, right-top, right-bottom, left-bottom),
                // not in the order of the CornerRadiuses constructor.
                DrawSides(graphics, rect, radiuses.LeftTop, radiuses.RightTop, radiuses.RightBottom, radiuses.LeftBottom,
                    sides, corners, index => pens[index]);
            }
            finally
            {
                Array.ForEach(pens, pen => pen.Dispose());
            }
        }

        public static void DrawRectangleEx(this Graphics graphics, Pen pen, Rectangle rect, float radius,
            RectangleSide sides, RectangleCorner corners)
        {
            // Every index maps to the same pen, which this method neither creates nor disposes.
            DrawSides(graphics, rect, radius, radius, radius, radius, sides, corners, index => pen);
        }

        public static void DrawStringEx(this Graphics graphics, string text, Font font, Brush brush, RectangleF layout,
            StringFormat format, string textToHighlight)
        {
            CharacterRange[] ranges = null;
            // Without text or a search string, ranges stays null and the other overload draws the
            // text without highlights.
            if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(textToHighlight))
            {
                // The search string is prepared, matched against the text, and the matches are
                // converted into the ranges to highlight.
                ranges = QueryUtilities.ConvertToCharacterRanges(SnippetUtility.CreateDetail(text, SnippetUtility.PrepareSearch(textToHighlight)));
            }
            graphics.DrawStringEx(text, font, brush, layout, format, ranges);
        }

        /// <summary>
        /// Fills the background of the given character ranges (at most 32) before the text is drawn.
        /// </summary>
        public static void DrawStringEx(this Graphics graphics, string text, Font font, Brush brush, RectangleF layout,
            StringFormat format, CharacterRange[] ranges)
        {
            // Null or empty ranges skip measuring entirely; the text itself is drawn the same way
            // in both cases.
            if (!string.IsNullOrEmpty(text) && ranges != null && ranges.Length > 0)
            {
                // The ranges go on a copy, so the caller's StringFormat is left unchanged.
                using (StringFormat measureFormat = new StringFormat(format))
                using (Brush highlight = new SolidBrush(StyleManager.GetColor("ListView", "HighlightedFillColor", Color.Yellow)))
                {
                    measureFormat.SetMeasurableCharacterRanges(ranges);
                    // Each returned Region covers one range and is disposed once it is filled. The
                    // highlights are painted before DrawString, so the glyphs end up on top of
                    // them.
                    foreach (Region region in graphics.MeasureCharacterRanges(text, font, layout, measureFormat))
                    {
                        graphics.FillRegion(highlight, region);
                        region.Dispose();
                    }
                }
            }
            graphics.DrawString(text, font, brush, layout, format);
        }

        private static GraphicsPath CreateRoundedPath(Rectangle rect, CornerRadiuses radiuses)
        {
            GraphicsPath path = new GraphicsPath();
            // The corners are added clockwise from the top left. Each start angle (180, 270, 0,
            // 90) sweeps 90 degrees toward the next corner, and GraphicsPath joins consecutive
            // segments of a figure with straight lines, which form the top, right and bottom
            // sides.
            AddCorner(path, rect.Left, rect.Top, radiuses.LeftTop, 180);
            AddCorner(path, rect.Right, rect.Top, radiuses.RightTop, 270);
            AddCorner(path, rect.Right, rect.Bottom, radiuses.RightBottom, 0);
            AddCorner(path, rect.Left, rect.Bottom, radiuses.LeftBottom, 90);
            // Closing the figure adds the left side, from the bottom-left corner back to the
            // start.
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Adds the arc of a corner, or the corner point itself when the radius is 0.
        /// </summary>
        private static void AddCorner(GraphicsPath path, int x, int y, int radius, float startAngle)
        {
            if (radius <= 0)
            {
                // A zero-length line puts the corner point into the path so that the neighbouring
                // sides still meet there; a negative radius is handled like 0.
                path.AddLine(x, y, x, y);
                return;
            }
            int diameter = 2 * radius;
            // The arc's bounding square is kept inside the rectangle. At 180 it starts at the
            // corner, at 270 it shifts left by the diameter, at 0 it shifts left and up, and at 90
            // it shifts only up. For example, the corner (100, 50) with radius 5 at 0 degrees
            // gives a square at (90, 40) with side 10.
            int left = startAngle == 180 || startAngle == 90 ? x : x - diameter;
            int top = startAngle == 180 || startAngle == 270 ? y : y - diameter;
            path.AddArc(left, top, diameter, diameter, startAngle, 90);
        }

        /// <summary>
        /// The pens are indexed clockwise from the top left half: TopL, TopR, RightT, RightB,
        /// BottomR, BottomL, LeftB, LeftT.
        /// </summary>
        private static void DrawSides(Graphics graphics, Rectangle rect, float leftTop, float rightTop, float rightBottom,
            float leftBottom, RectangleSide sides, RectangleCorner corners, Func<int, Pen> pen)
        {
            bool top = (sides & RectangleSide.Top) != 0, right = (sides & RectangleSide.Right) != 0;
            bool bottom = (sides & RectangleSide.Bottom) != 0, left = (sides & RectangleSide.Left) != 0;
            // A corner is rounded only when its flag is set and both adjoining sides are drawn.
            // Otherwise its radius is 0 and the sides run all the way to the corner point.
            float lt = Radius(corners, RectangleCorner.LeftTop, top && left, leftTop);
            float tr = Radius(corners, RectangleCorner.TopRight, top && right, rightTop);
            float rb = Radius(corners, RectangleCorner.RightBottom, right && bottom, rightBottom);
            float bl = Radius(corners, RectangleCorner.BottomLeft, bottom && left, leftBottom);

            // Each side is shortened by its corners' radii so that the lines end where the arcs
            // begin. For example, a rectangle from x = 0 to 100 with lt = 10 and tr = 5 draws its
            // top from 10 to 95, split at 52.5.
            if (top) DrawHalves(graphics, pen(0), pen(1), new PointF(rect.Left + lt, rect.Top), new PointF(rect.Right - tr, rect.Top));
            if (right) DrawHalves(graphics, pen(2), pen(3), new PointF(rect.Right, rect.Top + tr), new PointF(rect.Right, rect.Bottom - rb));
            // The bottom runs right to left and the left side bottom to top. This keeps the
            // clockwise order, so each side's first pen covers the half listed first for it among
            // the colours.
            if (bottom) DrawHalves(graphics, pen(4), pen(5), new PointF(rect.Right - rb, rect.Bottom), new PointF(rect.Left + bl, rect.Bottom));
            if (left) DrawHalves(graphics, pen(6), pen(7), new PointF(rect.Left, rect.Bottom - bl), new PointF(rect.Left, rect.Top + lt));

            // The arcs are drawn after the lines, over their ends. Each arc uses the pen of the
            // half it continues: TopL, TopR, RightB and BottomL.
            if (lt > 0) graphics.DrawArc(pen(0), rect.Left, rect.Top, 2 * lt, 2 * lt, 180, 90);
            if (tr > 0) graphics.DrawArc(pen(1), rect.Right - 2 * tr, rect.Top, 2 * tr, 2 * tr, 270, 90);
            if (rb > 0) graphics.DrawArc(pen(3), rect.Right - 2 * rb, rect.Bottom - 2 * rb, 2 * rb, 2 * rb, 0, 90);
            if (bl > 0) graphics.DrawArc(pen(5), rect.Left, rect.Bottom - 2 * bl, 2 * bl, 2 * bl, 90, 90);
        }

        private static float Radius(RectangleCorner corners, RectangleCorner corner, bool bothSides, float radius)
        {
            // The given radius is kept only when the corner flag is set and both sides are drawn;
            // otherwise the result is 0.
            return (corners & corner) != 0 && bothSides ? radius : 0;
        }

        private static void DrawHalves(Graphics graphics, Pen first, Pen second, PointF from, PointF to)
        {
            // The midpoint where the two pens meet, so each half is exactly half the shortened
            // side.
            PointF middle = new PointF((from.X + to.X) / 2, (from.Y + to.Y) / 2);
            graphics.DrawLine(first, from, middle);
            graphics.DrawLine(second, middle, to);
        }
    }
}
