/*
 * Declares the COM contracts for talking to the TeltaTro host: an automation interface for the
 * application object, one for dockable windows, an interface an integration implements to receive
 * host pointers, and the enums passed across that boundary. ITeltaTro and IDockWindow are
 * IUnknown-based ComImport interfaces, so the runtime calls their members through vtable slots in
 * declaration order rather than by name, and DispId attributes only matter to late-bound callers.
 * Every member is PreserveSig, so a failing call is not turned into an exception. Each interface
 * exposes its own LastErrorCode and LastErrorMessage properties.
 */
#pragma warning disable 1591

namespace TeltaTro.MelsaNex.Interop
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Reflection;

    /// <summary>
    /// The callback events the client wants to be notified of.
    /// <remarks>
    /// This enum is basically a bitmask of the callbacks that
    /// TeltaTro can support.  Options may be ORed (|) together to
    /// specify which callbacks Pro should notify TeltaTro about.
    /// </remarks>
    /// </summary>
    [Guid("1383BC94-3AF3-415A-B132-9DED747B3821")]
    [Flags]
    internal enum CallbackEvents
    {
        /// <summary>
        /// No callbacks
        /// </summary>
        None = 0,
        /// <summary>
        /// Filter for MenuItem callbacks
        /// </summary>
        MenuItem = 0x01,
        /// <summary>
        /// Filter for WindowChanged callbacks
        /// </summary>
        WindowChanged = 0x02,
        /// <summary>
        /// Filter for SetStatusText callbacks
        /// </summary>
        SetStatusText = 0x04,
    };

    /// <summary>
    ///  To be implemented by integration to provide further eventing opportunities.
    /// </summary>
    [Guid("630B7C36-5D45-40c6-A5B2-16E5BD1DEBA8")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IManagedHost
    {
        /// <summary>
        /// Unlike SetIDispatch below, this argument is typed as IUnmanagedHost, so the interop
        /// layer hands the implementer a typed object rather than an address.
        /// </summary>
        void SetUnmanagedHost(IUnmanagedHost unmanagedHost);
        /// <summary>
        /// Arrives as a bare IntPtr, so no runtime callable wrapper is created for it; the
        /// implementer has to turn it into an object itself if it needs to call through it.
        /// </summary>
        void SetIDispatch(IntPtr iDisp);
    }

    /// <summary>
    /// The codes form one contiguous block from 1721 to 1725, with ErrDockUnknown at the top. The
    /// explicit int base matches the int type of the LastErrorCode properties below.
    /// </summary>
    enum DockErrors : int
    {
        ErrDockInvalidWindow = 1721,
        ErrDockNotInitialized = 1722,
        ErrDockInitError = 1723,
        ErrDockCreateWindow = 1724,
        ErrDockUnknown = 1725,
    };

    /// <summary>
    /// Docking constants
    /// </summary>
    [Guid("E652F1A1-7280-468F-85D2-E63DE0ED17C4")]
    public enum DockPosition : int
    {
        /// <summary>
        /// Values are implicit, so PositionFloat is 0, PositionLeft 1, PositionTop 2, PositionRight
        /// 3 and PositionBottom 4. These integers cross the COM boundary through Dock and
        /// IDockWindow.DockPosition, so inserting or reordering members changes what the host
        /// receives.
        /// </summary>
        PositionFloat,
        PositionLeft,
        PositionTop,
        PositionRight,
        PositionBottom,
    }

    /// <summary>
    /// InterfaceType(1) is InterfaceIsIUnknown, so each accessor and method takes the next vtable
    /// slot in the order written. Name carries DispId 0, the standard default-member id, which
    /// DefaultMember("Name") mirrors.
    /// </summary>
    [ComImport]
    [Guid("1D42EC62-7B28-11CE-B83D-00AA002C4F58")]
    [InterfaceType(1)]
    [DefaultMember("Name")]
    interface ITeltaTro
    {
        /// <summary>
        /// Application, Parent and MBApplications come back as IDispatch objects typed only as
        /// object, so callers have to use them late-bound.
        /// </summary>
        [DispId(1610678272)]
        object Application
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(1610678273)]
        object Parent
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        [DispId(0)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(1610678275)]
        string FullName
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(1610678276)]
        string Version
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// The getter and setter occupy two consecutive slots, getter first. The DispId sequence
        /// also skips one number after each property that has a setter: Visible is 1610678277 and
        /// LastErrorCode is 1610678279.
        /// </summary>
        [DispId(1610678277)]
        bool Visible
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [param: In]
            set;
        }

        [DispId(1610678279)]
        int LastErrorCode
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [param: In]
            set;
        }

        [DispId(1610678281)]
        string LastErrorMessage
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(1610678282)]
        object MBApplications
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }

        /// <summary>
        /// Do, Eval and RunCommand each take one BStr string; only Eval returns a result, also as a
        /// BStr.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        void Do(
            [In]
            [MarshalAs(UnmanagedType.BStr)]
            string command);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Eval(
            [In]
            [MarshalAs(UnmanagedType.BStr)]
            string expression);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        void RunCommand(
            [In]
            [MarshalAs(UnmanagedType.BStr)]
            string command);

        /// <summary>
        /// Takes a numeric id rather than a command string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        void RunMenuCommand(
            [In]
            int id);

        /// <summary>
        /// Returns a plain IUnknown rather than an IDispatch, so the caller must cast the result to
        /// whichever interface it expects.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object DataObject(
            [In]
            int windowId);

        /// <summary>
        /// The argument is marshaled as IDispatch, so the object passed must be reachable through
        /// IDispatch from the host's side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        void SetCallback(
            [In]
            [MarshalAs(UnmanagedType.IDispatch)]
            object callbackobject);

        [DispId(1610678289)]
        int ProductLevel
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            get;
        }

        [DispId(1610678290)]
        object MIMapGen
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
    }

    /// <summary>
    /// The same slot-order rule as ITeltaTro applies here: the host's method order fixes the
    /// declaration order of these members.
    /// </summary>
    [ComImport]
    [Guid("990E7A35-EA14-47D2-9684-DE4FB44ED7E5")]
    [InterfaceType(1)]
    interface IDockWindow
    {
        /// <summary>
        /// Active, Closed, Floating and Pinned are read-only flags; none of the window's state
        /// properties has a setter except Title and LastErrorCode.
        /// </summary>
        [DispId(1610678272)]
        bool Active
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            get;
        }

        [DispId(1610678273)]
        int id
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            get;
        }

        [DispId(1610678274)]
        bool Closed
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            get;
        }

        /// <summary>
        /// Typed as the DockPosition enum, so the host's int is read as one of the five listed
        /// values. An int outside 0 to 4 still comes through, as an unnamed enum value.
        /// </summary>
        [DispId(1610678275)]
        DockPosition DockPosition
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            get;
        }

        [DispId(1610678276)]
        int DockSizeCX
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            get;
        }

        [DispId(1610678277)]
        int DockSizeCY
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            get;
        }

        [DispId(1610678278)]
        bool Floating
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            get;
        }

        [DispId(1610678279)]
        bool Pinned
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            get;
        }

        /// <summary>
        /// The only writable string here; the setter marshals the value as a BStr, and the getter
        /// and setter take two slots.
        /// </summary>
        [DispId(1610678280)]
        string Title
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(1610678282)]
        int LastErrorCode
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [param: In]
            set;
        }

        [DispId(1610678284)]
        string LastErrorMessage
        {
            [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// Activate, Close and Pin take no arguments and return nothing. Because of PreserveSig, a
        /// failure is not raised as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        void Activate();

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        void Close();

        /// <summary>
        /// The first argument is the DockPosition enum, and cx and cy are ints of the same type as
        /// DockSizeCX and DockSizeCY.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        void Dock(
            [In]
            DockPosition dockPosition,
            [In]
            int cx,
            [In]
            int cy);

        /// <summary>
        /// The rectangle is passed as four edges in left, top, right, bottom order. For example, a
        /// 300 by 200 window at 100,50 is Float(100, 50, 400, 250).
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        void Float(
            [In]
            int left,
            [In]
            int top,
            [In]
            int right,
            [In]
            int bottom);

        /// <summary>
        /// Fills the four edges through out parameters, in the same order Float takes them.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        void FloatSize(out int left, out int top, out int right, out int bottom);

        [MethodImpl(MethodImplOptions.InternalCall | MethodImplOptions.PreserveSig)]
        void Pin();
    }
}
