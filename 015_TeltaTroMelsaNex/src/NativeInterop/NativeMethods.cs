using System;
using System.Runtime.InteropServices;

namespace TeltaTro.MelsaNex.NativeInterop
{
    /// <summary>
    /// A native window handle with value equality.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct HWND : IEquatable<HWND>
    {
        private readonly IntPtr _handle;

        public HWND(IntPtr handle) { _handle = handle; }

        public static readonly HWND NULL = new HWND(IntPtr.Zero);

        public IntPtr DangerousGetHandle() { return _handle; }

        public bool Equals(HWND other) { return _handle == other._handle; }
        public override bool Equals(object obj) { return obj is HWND && Equals((HWND)obj); }
        public override int GetHashCode() { return _handle.GetHashCode(); }
        public static bool operator ==(HWND a, HWND b) { return a._handle == b._handle; }
        public static bool operator !=(HWND a, HWND b) { return a._handle != b._handle; }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPOS
    {
        public HWND hwnd;
        public HWND hwndInsertAfter;
        public int x;
        public int y;
        public int cx;
        public int cy;
        public SWP flags;
    }

    public enum GWL
    {
        GWL_STYLE = -16,
        GWL_EXSTYLE = -20
    }

    [Flags]
    public enum WS
    {
        CHILD = 0x40000000,
        VISIBLE = 0x10000000
    }

    [Flags]
    public enum ExtendedWindowStyles
    {
        WS_EX_DLGMODALFRAME = 0x00000001
    }

    [Flags]
    public enum SWP : uint
    {
        NOSIZE = 0x0001,
        NOMOVE = 0x0002,
        NOZORDER = 0x0004,
        FRAMECHANGED = 0x0020
    }

    /// <summary>
    /// Window message numbers.
    /// </summary>
    public static class WM
    {
        public const int WINDOWPOSCHANGING = 0x0046;
        public const int SETICON = 0x0080;
    }

    /// <summary>
    /// The user32 calls used by the dialogs and window hosts.
    /// </summary>
    public static class NativeMethods
    {
        [DllImport("user32.dll", EntryPoint = "GetWindowLongW")]
        public static extern int GetWindowLong(HWND hWnd, GWL nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongW")]
        public static extern int SetWindowLong(HWND hWnd, GWL nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SendMessageW")]
        public static extern IntPtr SendMessage(HWND hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetWindowPos(HWND hWnd, HWND hWndInsertAfter, int x, int y, int cx, int cy, SWP flags);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWindowEnabled(HWND hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool EnableWindow(HWND hWnd, [MarshalAs(UnmanagedType.Bool)] bool bEnable);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetWindowRect(HWND hWnd, ref RECT lpRect);

        [DllImport("user32.dll", EntryPoint = "CreateWindowExW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern HWND CreateWindowEx(int dwExStyle, string lpClassName, string lpWindowName, WS dwStyle,
            int x, int y, int nWidth, int nHeight, HWND hWndParent, IntPtr hMenu, IntPtr hInstance, IntPtr lpParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DestroyWindow(HWND hWnd);
    }
}
