using System.Runtime.InteropServices;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// Base COM interface of ITeltaTro3; it adds no slots of its own, since ITeltaTro3 declares
    /// every member it calls.
    /// </summary>
    [ComImport]
    [Guid("C6BC6710-F0E7-4ABB-8213-377E9F39F6F4")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface ITeltaTro2
    {
    }
}
