using System;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>A window of the core, by its handle, as the owner of a WinForms dialog.</summary>
    public class WindowWrapper : System.Windows.Forms.IWin32Window
    {
        private readonly IntPtr _hwnd;

        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        public IntPtr Handle
        {
            get { return _hwnd; }
        }
    }
}
