/*
 * Declares a COM interface imported by IID, so a COM object obtained elsewhere can be cast to it
 * and called through its vtable. COM interop does not place inherited interface members in a
 * derived vtable, so every slot is declared here, and member order is slot order. Each member is
 * marked PreserveSig and InternalCall. The runtime therefore binds calls by slot and takes native
 * return values as declared, without translating an HRESULT into an exception. Results reach the
 * caller as late-bound IDispatch objects, BSTR strings or plain integers.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// DefaultMember makes Name the default member for reflection-based late binding, matching the
    /// DispId of 0 it carries. The Guid is the IID requested through QueryInterface when an object
    /// is cast to this type.
    /// </summary>
    [ComImport]
    [DefaultMember("Name")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("F711B875-E7CA-46ad-97D1-A9D86C9E723E")]
    internal interface ITeltaTro3 : ITeltaTro2, ITeltaTro
    {
        /// <summary>
        /// The result is marshaled from IDispatch to object, so its members are reached only by
        /// late binding or by a cast to a known interface.
        /// </summary>
        [DispId(0x60010000)]
        object Application
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(0x60010001)]
        object Parent
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(0x00000000)]
        string Name
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(0x60010003)]
        string FullName
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(0x60010004)]
        string Version
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(0x60010005)]
        bool Visible
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(0x60010007)]
        int LastErrorCode
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            get;
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [param: In]
            set;
        }

        [DispId(0x60010009)]
        string LastErrorMessage
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(0x6001000A)]
        object MBApplications
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void Do([In] [MarshalAs(UnmanagedType.BStr)] string command);

        /// <summary>
        /// The argument and the result both travel as BSTR, and the marshaler converts the returned
        /// BSTR into a managed string.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Eval([In] [MarshalAs(UnmanagedType.BStr)] string expression);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void RunCommand([In] [MarshalAs(UnmanagedType.BStr)] string command);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void RunMenuCommand([In] int id);

        /// <summary>
        /// Returns a raw IUnknown wrapped as object; callers cast it to the interface they need,
        /// which issues a QueryInterface.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object DataObject([In] int windowId);

        /// <summary>
        /// Unlike RegisterCallback, this takes a managed object marshaled as IDispatch, so the
        /// runtime supplies the COM wrapper for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetCallback([In] [MarshalAs(UnmanagedType.IDispatch)] object callbackobject);

        [DispId(0x60010011)]
        int ProductLevel
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            get;
        }

        [DispId(0x60010012)]
        object MIMapGen
        {
            [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// Takes an untyped IntPtr, so the marshaler does no conversion or reference counting for
        /// this argument and the caller must supply a valid interface pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void RegisterCallback([In] IntPtr callbackobject);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void SetCallbackEvents(
            [In] IntPtr callbackobject,
            [In] int eventFlags);

        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UnregisterCallback([In] IntPtr callbackobject);

        /// <summary>
        /// [Optional] lets C# callers omit domainid, and 0 is then passed; hwnd is declared as a
        /// 32-bit int.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object RegisterDockWindow(
            [In] int hwnd,
            [In] [Optional] int domainid);

        /// <summary>
        /// Takes an IDispatch object, the same marshaled kind that RegisterDockWindow returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        void UnregisterDockWindow([In] [MarshalAs(UnmanagedType.IDispatch)] object dockWindow);
    }
}
