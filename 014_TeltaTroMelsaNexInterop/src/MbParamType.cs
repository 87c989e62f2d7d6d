/*
 * Parameter kinds; members take implicit values 0 through 11, so reordering changes them.
 */
using System;

namespace TeltaTro.MelsaNex.Interop
{
    enum MbParamType
    {
        Float,
        Integer,
        Logical,
        SmallInt,
        String,
        StringFixed,
        Struct,
        Array,
        LargeInt,
        IntPtr,
        This,
        RefPtr
    }
}
