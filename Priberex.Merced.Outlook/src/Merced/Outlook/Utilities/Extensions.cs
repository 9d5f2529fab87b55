using System.Drawing;

namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// Short forms used across the add-in: string formatting and moving points and rectangles.
    /// </summary>
    public static class Extensions
    {
        public static string f(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        public static Point Move(this Point point, int dx, int dy)
        {
            point.Offset(dx, dy);
            return point;
        }

        public static Rectangle Move(this Rectangle rectangle, int dx, int dy)
        {
            rectangle.Offset(dx, dy);
            return rectangle;
        }
    }
}
