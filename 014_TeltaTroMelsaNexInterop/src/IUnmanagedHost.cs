/*
 * COM-visible interface: the Guid fixes its IID, and the IUnknown layout means its two members are
 * called by vtable slot in declared order.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace TeltaTro.MelsaNex.Interop
{

    [Guid("0886321D-F7A8-4239-A2C9-E6BD6FA77EDA")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComVisible(true)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IUnmanagedHost
    {
        void RegisterDomain(int primaryDomainId, int domainId);
        void RegisterAssembly(int domainId, string assemblyName);
    }
}
