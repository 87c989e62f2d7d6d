using System;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// Holds the handle of an object of the host's native core.
    /// </summary>
    public class FHandleWrapper
    {
        public FHandleWrapper(UIntPtr fHandle)
        {
            FHandle = fHandle;
        }

        public UIntPtr FHandle { get; }
    }

    /// <summary>
    /// The handle of a set of style definitions (tool settings) of the host, which a legend row
    /// was drawn from.
    /// </summary>
    public class ToolSettingsWrapper : FHandleWrapper
    {
        public ToolSettingsWrapper(UIntPtr fHandle) : base(fHandle)
        {
        }
    }
}
