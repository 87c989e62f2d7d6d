// Stand-in for the native core of the application (not in the tree): the C++ standard library
// types (obfuscated names) that Module1's host-only helpers take by pointer. Only the core hands
// them out, so they stay empty.
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct _Not_a_node_tag { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct bo { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct br { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct bs { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct bv { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct bx { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct bz { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct cd { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct dq { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct dz { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct ec { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct ed { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct ee { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct ef { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct eg { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct fo { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct fq { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct fr { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct fs { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct fu { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct fv { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct il { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct ip { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct iq { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct ix { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct iz { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct ja { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct jd { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct je { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct jf { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct jh { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct ji { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct jj { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct jl { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct jm { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct jn { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct jp { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct jq { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct jr { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct js { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct km { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct kn { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct ko { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct kt { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct kv { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct lk { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct lm { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct lo { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct lp { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct lq { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct ls { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct lt { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct lu { }
    /// <summary>
    /// The nested _Bxty here is an empty one-byte struct. In the MSVC standard library, _Bxty is a
    /// union that holds either an inline character buffer or a pointer, so its size and layout here
    /// do not match it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct cb { [StructLayout(LayoutKind.Sequential, Size = 1)] public struct _Bxty { } }
    [StructLayout(LayoutKind.Sequential, Size = 1)] public struct cc { [StructLayout(LayoutKind.Sequential, Size = 1)] public struct _Bxty { } }
}
