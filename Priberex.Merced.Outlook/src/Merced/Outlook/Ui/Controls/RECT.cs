using System.Runtime.InteropServices;

namespace Priberex.Merced.Outlook.Ui.Controls
{
    //Struct to store a rectangle Bounding rectangle of each control
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct RECT
    {
        /// <summary>
        /// Sequential layout keeps the field order left, top, right, bottom as the Win32 RECT
        /// requires.
        /// </summary>
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
