using System;
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>The core's style settings of a layer's drawing passes, in order.</summary>
    public class ToolSettingsWrapperList : List<ToolSettingsWrapper>, ICloneable, IDisposable
    {
        /// <summary>A list of copies of the items.</summary>
        public object Clone()
        {
            var copy = new ToolSettingsWrapperList();
            foreach (ToolSettingsWrapper item in this)
                copy.Add((ToolSettingsWrapper)item.Clone());
            return copy;
        }

        /// <summary>Takes over the other list's settings, item by item; items it has beyond these are added as copies.</summary>
        public void Merge(ToolSettingsWrapperList other)
        {
            for (int i = 0; i < other.Count; i++)
            {
                if (i < Count)
                    this[i].Merge(other[i]);
                else
                    Add((ToolSettingsWrapper)other[i].Clone());
            }
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
