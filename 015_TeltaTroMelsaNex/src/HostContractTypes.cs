using System.Runtime.InteropServices;

namespace TeltaTro.MelsaNex
{
    /// <summary>
    /// A menu item handed over by the core (also read through a pointer, so it stays unmanaged).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ContextMenuStruct
    {
    }

    /// <summary>
    /// A button of a button pad (see ButtonPadParam.buttonDef).
    /// </summary>
    public class ButtonDefinition
    {
    }
}
