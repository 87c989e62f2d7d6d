using System.Windows.Input;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// The state of the modifier keys, for the dialogs' multiple selection.
    /// </summary>
    public static class InputUtility
    {
        public static bool IsShiftPressed
        {
            get { return (Keyboard.Modifiers & ModifierKeys.Shift) != 0; }
        }

        public static bool IsCtrlPressed
        {
            get { return (Keyboard.Modifiers & ModifierKeys.Control) != 0; }
        }

        /// <summary>
        /// The core's cursor setting (the application sets it at start).
        /// </summary>
        public static TeltaTro.MelsaNex.CursorType.ICursorType CursorType { get; set; }
    }
}
