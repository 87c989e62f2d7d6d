/*
 * Callback contract whose members take a window id, status text or command info.
 */
using System.ComponentModel;

namespace TeltaTro.MelsaNex.Interop
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ITeltaTroCallback
    {
        int WindowContentsChanged(uint windowId);
        int SetStatusText(string text);
        void MenuItemHandler(string commandInfo);
    }
}
