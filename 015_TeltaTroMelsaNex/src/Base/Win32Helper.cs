/*
 * Applies Win32 changes to a WPF window's native handle: it adds a modal dialog frame style,
 * clears both icon sizes and has the frame redrawn.
 */
using System;
using System.Windows;

using System.Windows.Interop;
using TeltaTro.MelsaNex.NativeInterop;

namespace TeltaTro.MelsaNex.Base
{
    public static class Win32Helper
    {
        public const int ICON_SMALL = 0;
        public const int ICON_BIG = 1;
        
        /// <summary>
        /// Removes the icon from both the upper left corner and the taskbar.
        /// </summary>
        public static void RemoveIcon(Window window)
        {
            var wih = new WindowInteropHelper(window);

            HWND handle = new HWND(wih.Handle);
            var exStyle = NativeMethods.GetWindowLong(handle, GWL.GWL_EXSTYLE);

            // OR-ing in the flag keeps the window's existing extended style bits.
            NativeMethods.SetWindowLong(handle, GWL.GWL_EXSTYLE, (int)exStyle | (int)ExtendedWindowStyles.WS_EX_DLGMODALFRAME);
            NativeMethods.SendMessage(handle, WM.SETICON, (IntPtr)ICON_SMALL, IntPtr.Zero);
            NativeMethods.SendMessage(handle, WM.SETICON, (IntPtr)ICON_BIG, IntPtr.Zero);
            // FRAMECHANGED makes the style change take effect; the other flags leave position,
            // size and Z order as they are.
            NativeMethods.SetWindowPos(handle, HWND.NULL, 0, 0, 0, 0, SWP.NOZORDER | SWP.NOSIZE | SWP.NOMOVE | SWP.FRAMECHANGED);
        }
    }
}
