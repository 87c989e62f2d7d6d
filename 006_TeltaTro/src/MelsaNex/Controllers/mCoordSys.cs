/*
 * Wraps a native CSYS coordinate system block behind the ICoordSys and ICoordSysFactory
 * interfaces. Each Init method allocates a fresh block with Module1.@new, lets the matching native
 * routine fill it (default, no-op, MapBasic string or EPSG code), and hands it to a new wrapper
 * that owns it. A failed allocation yields null instead of a wrapper. Ownership is tracked by
 * m_bOwnInternal, so a block is freed only when this wrapper owns it, and it is freed with the
 * same byte count used to allocate it.
 */
using TeltaTro.MelsaNex.Interop;
using System;
namespace TeltaTro.MelsaNex.Controllers {
 public partial class mCoordSys : ICoordSysFactory, ICoordSys, IDisposable {

  /// <summary>
  /// Public, static and mutable bounds, symmetric at one billion on each side.
  /// </summary>
  public static int CoordMin = -1000000000;
  public static int CoordMax = 1000000000;
  private unsafe CSYS* m_pInternal;
  /// <summary>
  /// When false, the block belongs to someone else and is never deleted here.
  /// </summary>
  private bool m_bOwnInternal;

  public unsafe mCoordSys(CSYS* pInternal) {
   m_bOwnInternal = true;
   m_pInternal = pInternal;
  }

  protected virtual void Dispose(bool bDisposing) {
   DeleteInternal();
  }

  public void Dispose() {
   Dispose(true);
   GC.SuppressFinalize(this);
  }

  private unsafe void DeleteInternal() {
   CSYS* pCsys = m_pInternal;
   if (pCsys != null && m_bOwnInternal) {
    Module1.delete((void*)pCsys, 912uL);
    m_pInternal = null;
   }
  }

  public unsafe void* GetUnManagedInternal() {
   return (void*)m_pInternal;
  }

  /// <summary>
  /// Frees the current block first if it is owned, then adopts the new pointer and ownership flag;
  /// GC.KeepAlive keeps this wrapper reachable until the swap is complete.
  /// </summary>
  public unsafe void SetUnManagedInternal(void* pInternal, bool bOwnInternal) {
   CSYS* pCsys = m_pInternal;
   if (pCsys != null && m_bOwnInternal) {
    Module1.delete((void*)pCsys, 912uL);
    m_pInternal = null;
   }
   m_pInternal = (CSYS*)pInternal;
   m_bOwnInternal = bOwnInternal;
   GC.KeepAlive(this);
  }

  /// <summary>
  /// Defaults to borrowing, so a pointer set this way is never deleted by this wrapper.
  /// </summary>
  public unsafe void SetUnManagedInternal(void* pInternal) {
   SetUnManagedInternal(pInternal, false);
  }

  public static unsafe ICoordSysFactory InitAsFactory() {
   CSYS* pCsys = (CSYS*)Module1.@new(912uL);
   if (pCsys != null) {
    return new mCoordSys(pCsys);
   }
   return null;
  }

  public virtual unsafe ICoordSys InitCSysAsDefaultLl() {
   CSYS* pCsys = (CSYS*)Module1.@new(912uL);
   if (pCsys != null) {
    Module1.InitCSYSAsDefaultLL(pCsys);
    return new mCoordSys(pCsys);
   }
   return null;
  }

  public virtual unsafe ICoordSys InitNoOpCSys() {
   CSYS* pCsys = (CSYS*)Module1.@new(912uL);
   if (pCsys != null) {
    Module1.InitNoOpCSYS(pCsys);
    return new mCoordSys(pCsys);
   }
   return null;
  }

  public virtual unsafe ICoordSys InitCSysFromMapBasicString(string pchMbString) {
   ICoordSys result = null;
   ulong length = (ulong)pchMbString.Length;
   ulong charCount = length;
   // Doubles the character count to get a byte size for two-byte chars, saturating at
   // ulong.MaxValue instead of overflowing; for example, a 10-char string asks for 20 bytes.
   ulong byteCount = ((charCount <= long.MaxValue) ? (charCount * 2) : ulong.MaxValue);
   char* pchBuffer = (char*)Module1.dsc(byteCount);
   InteropUtility.StringToChar(pchMbString, pchBuffer, length, true);
   CSYS* pCsys = (CSYS*)Module1.@new(912uL);
   if (pCsys != null) {
    Module1.StringToCSYS(pCsys, pchBuffer, 1);
    result = new mCoordSys(pCsys);
   }
   // The temporary buffer is released whether or not the CSYS allocation succeeded.
   Module1.dse(pchBuffer);
   return result;
  }

  public virtual unsafe ICoordSys InitCSysFromEpsgCode(int code) {
   CSYS* pCsys = (CSYS*)Module1.@new(912uL);
   if (pCsys != null) {
    Module1.POSCToCSYS(code, pCsys);
    return new mCoordSys(pCsys);
   }
   return null;
  }
 }
}
