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

        public UIntPtr FHandle { get; protected set; }
    }

    /// <summary>
    /// The handle of a set of style definitions (tool settings) of the host, which a legend row
    /// was drawn from or a dialog edits.
    /// </summary>
    public class ToolSettingsWrapper : FHandleWrapper, ICloneable
    {
        public ToolSettingsWrapper(UIntPtr fHandle) : base(fHandle)
        {
        }

        public virtual object Clone()
        {
            return new ToolSettingsWrapper(FHandle);
        }

        /// <summary>Takes over the other's style settings.</summary>
        public virtual void Merge(ToolSettingsWrapper other)
        {
            FHandle = other.FHandle;
        }
    }
}
