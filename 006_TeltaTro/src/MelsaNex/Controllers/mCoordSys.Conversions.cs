/*
 * Converts between user coordinates (doubles) and the core's integer coordinates through the
 * native CSYS that m_pInternal points to, one native call per point. The array and rectangle forms
 * all go through the single-point methods, and InitDefaultCSys allocates and fills a new native
 * CSYS for a fresh mCoordSys.
 */
using TeltaTro.MelsaNex.MiGeometry;

namespace TeltaTro.MelsaNex.Controllers {
 /// <summary>
 /// The half of mCoordSys that converts between user coordinates and the core's integer
 /// coordinates through the native CSYS, and makes the session's default one.
 /// </summary>
 public partial class mCoordSys {

  public virtual unsafe ICoordSys InitDefaultCSys() {
   // When the native allocation gives null, null is returned; otherwise the pointer goes to the
   // new mCoordSys once the core has filled it with the default.
   CSYS* pCsys = (CSYS*)Module1.@new(912uL);
   if (pCsys != null) {
    Module1.InitDefaultCSYS(pCsys);
    return new mCoordSys(pCsys);
   }
   return null;
  }

  public virtual unsafe LPoint UserToSys(DPoint src) {
   LPoint dest;
   Module1.UserToSysPnt(m_pInternal, src.X, src.Y, &dest.X, &dest.Y);
   return dest;
  }

  public virtual void UserToSys(DPoint[] src, LPoint[] dest, int numpoints) {
   UserToSys(src, dest, 0, numpoints);
  }

  public virtual void UserToSys(DPoint[] src, LPoint[] dest, int startIndex, int numpoints) {
   // Fills dest from the same indices of src. For example, startIndex 2 and numpoints 3 convert
   // indices 2, 3 and 4, and a numpoints of 0 or less converts nothing.
   for (int i = startIndex; i < startIndex + numpoints; i++) {
    dest[i] = UserToSys(src[i]);
   }
  }

  /// <summary>
  /// Only the two corners are converted, each on its own, so dest keeps the corner order src had.
  /// </summary>
  public virtual void UserToSysRect(ref DRect src, ref LRect dest) {
   LPoint p1 = UserToSys(new DPoint(src.X1, src.Y1));
   LPoint p2 = UserToSys(new DPoint(src.X2, src.Y2));
   dest = new LRect(p1.X, p1.Y, p2.X, p2.Y);
  }

  public virtual unsafe DPoint SysToUser(LPoint src) {
   DPoint dest;
   Module1.SysToUserPnt(m_pInternal, src.X, src.Y, &dest.X, &dest.Y);
   return dest;
  }

  public virtual void SysToUser(LPoint[] src, DPoint[] dest, int numpoints) {
   SysToUser(src, dest, 0, numpoints);
  }

  public virtual void SysToUser(LPoint[] src, DPoint[] dest, int startIndex, int numpoints) {
   for (int i = startIndex; i < startIndex + numpoints; i++) {
    dest[i] = SysToUser(src[i]);
   }
  }

  public virtual void SysToUserRect(ref LRect src, ref DRect dest) {
   DPoint p1 = SysToUser(new LPoint(src.X1, src.Y1));
   DPoint p2 = SysToUser(new LPoint(src.X2, src.Y2));
   dest = new DRect(p1.X, p1.Y, p2.X, p2.Y);
  }
 }
}
