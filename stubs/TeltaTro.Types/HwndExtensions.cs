// Stand-in for the host's add-in API (TeltaTro.Types): only the members the tree calls.
namespace TeltaTro.Types
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;

    /// <summary>Lookups on a window handle (ITeltaTroPro.MainHwnd).</summary>
    public static class HwndExtensions
    {
        [DllImport("user32.dll")]
        static extern bool GetWindowRect(IntPtr hWnd, out NativeRect rect);

        [StructLayout(LayoutKind.Sequential)]
        struct NativeRect
        {
            public int Left, Top, Right, Bottom;
        }

        /// <summary>The window's rectangle on the screen; empty when the handle is no window.</summary>
        public static Rectangle GetWindowRect(this IntPtr hwnd)
        {
            NativeRect rect;
            return GetWindowRect(hwnd, out rect) ? Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom) : Rectangle.Empty;
        }
    }
}
