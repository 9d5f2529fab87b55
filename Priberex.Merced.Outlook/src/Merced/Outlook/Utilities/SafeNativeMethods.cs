/*
 * Declares the user32 functions and constants used to find, inspect, reparent and position
 * windows. It also has helpers that turn GetWindowRect into a Rectangle and that read the screen's
 * DPI and frame border through managed APIs. The structs mirror the Win32 layouts field for field,
 * so their field order must stay as it is.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace Priberex.Merced.Outlook.Utilities
{
    /// <summary>
    /// The Win32 window calls the add-in makes on Outlook's windows (user32). The screen scaling
    /// and frame border are read through System.Drawing and Windows Forms.
    /// </summary>
    internal static class SafeNativeMethods
    {
        /// <summary>
        /// Pass this index to GetWindowLong to get the style bits; testing WS_HSCROLL or WS_VSCROLL
        /// against those bits shows whether a scroll bar is present.
        /// </summary>
        public const int GWL_STYLE = -16;
        public const int WS_HSCROLL = 0x00100000;
        public const int WS_VSCROLL = 0x00200000;

        /// <summary>
        /// Sequential layout matches the Win32 POINT, which ScreenToClient fills in place through
        /// ref.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int X;
            public int Y;

            public POINT(int x, int y)
            {
                X = x;
                Y = y;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            /// <summary>
            /// The Win32 RECT holds edges, not a size, so it cannot be used as a Rectangle
            /// directly.
            /// </summary>
            public int Left, Top, Right, Bottom;
        }

        /// <summary>
        /// EnumChildWindows calls this once for each descendant window; returning false stops the
        /// enumeration.
        /// </summary>
        public delegate bool EnumChildCallback(IntPtr hwnd, IntPtr lParam);

        /// <summary>
        /// CharSet.Auto picks the Unicode entry points, so strings are marshalled as UTF-16.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string className, string windowTitle);

        [DllImport("user32.dll")]
        public static extern bool EnumChildWindows(IntPtr parent, EnumChildCallback callback, IntPtr lParam);

        /// <summary>
        /// Writes at most maxCount characters, including the terminating null, so the builder's
        /// capacity must be at least maxCount.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetClassName(IntPtr hwnd, StringBuilder className, int maxCount);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowText(IntPtr hwnd, StringBuilder text, int maxCount);

        /// <summary>
        /// The length excludes the terminating null, so pass one more than this to GetWindowText.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowTextLength(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetParent(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern IntPtr SetParent(IntPtr child, IntPtr newParent);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hwnd, int index);

        [DllImport("user32.dll")]
        public static extern bool IsWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern bool ScreenToClient(IntPtr hwnd, ref POINT point);

        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hwnd, IntPtr insertAfter, int x, int y, int width, int height, uint flags);

        [DllImport("user32.dll")]
        private static extern bool GetWindowRect(IntPtr hwnd, out RECT rect);

        public static Rectangle GetWindowRectangle(IntPtr hwnd)
        {
            RECT rect;
            GetWindowRect(hwnd, out rect);
            // FromLTRB turns the right and bottom edges into a width and height; the result is in
            // screen coordinates.
            return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
        }

        public static int GetBorderPadding()
        {
            // The width in pixels of the sizing border of a resizable window.
            return SystemInformation.FrameBorderSize.Width;
        }

        /// <summary>
        /// The screen's horizontal resolution against the 96 dpi the styles are drawn for.
        /// </summary>
        public static double GetHorizontalScalingFactor()
        {
            // A Graphics for the zero handle measures the whole screen. For example, 144 dpi gives
            // 144 / 96 = 1.5.
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                return graphics.DpiX / 96.0;
        }

        public static double GetVerticalScalingFactor()
        {
            // The same as the horizontal factor but along Y, which can differ on screens with
            // non-square pixels.
            using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
                return graphics.DpiY / 96.0;
        }
    }
}
