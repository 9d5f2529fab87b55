/*
 * Declares the COM IOleWindow interface under its well-known IID, so a COM object can be cast to
 * it and asked for its window handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace Priberex.Merced.Outlook.Utilities
{
    [ComImport, Guid("00000114-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleWindow
    {
        void GetWindow(out IntPtr phwnd);
        void ContextSensitiveHelp([In, MarshalAs(UnmanagedType.Bool)] bool fEnterMode);
    }
}
