namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// Converts between user double coordinates and the engine's integer coordinates. In the array
    /// overloads, numpoints counts the points to convert. Geometry constructors pass destination
    /// arrays of exactly numpoints elements. The single-point overload serves Point.
    /// </summary>
    public interface ICoordSys
    {
        /// <summary>
        /// Users the to system.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The dest.</param>
        /// <param name="numpoints">The numpoints.</param>
        void UserToSys(TeltaTro.MelsaNex.MiGeometry.DPoint[] src, TeltaTro.MelsaNex.MiGeometry.LPoint[] dest, int numpoints);

        /// <summary>
        /// Users the to system.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The dest.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="numpoints">The numpoints.</param>
        void UserToSys(TeltaTro.MelsaNex.MiGeometry.DPoint[] src, TeltaTro.MelsaNex.MiGeometry.LPoint[] dest, int startIndex, int numpoints);

        /// <summary>
        /// Users the to system.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <returns></returns>
        TeltaTro.MelsaNex.MiGeometry.LPoint UserToSys(TeltaTro.MelsaNex.MiGeometry.DPoint src);

        /// <summary>
        /// Users to system rect.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The dest.</param>
        void UserToSysRect(ref TeltaTro.MelsaNex.MiGeometry.DRect src, ref TeltaTro.MelsaNex.MiGeometry.LRect dest);

        /// <summary>
        /// Systems to user.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The dest.</param>
        /// <param name="numpoints">The numpoints.</param>
        void SysToUser(TeltaTro.MelsaNex.MiGeometry.LPoint[] src, TeltaTro.MelsaNex.MiGeometry.DPoint[] dest, int numpoints);

        /// <summary>
        /// Systems to user.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The dest.</param>
        /// <param name="startIndex">The start index.</param>
        /// <param name="numpoints">The numpoints.</param>
        void SysToUser(TeltaTro.MelsaNex.MiGeometry.LPoint[] src, TeltaTro.MelsaNex.MiGeometry.DPoint[] dest, int startIndex, int numpoints);

        /// <summary>
        /// Systems to user.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <returns></returns>
        TeltaTro.MelsaNex.MiGeometry.DPoint SysToUser(TeltaTro.MelsaNex.MiGeometry.LPoint src);

        /// <summary>
        /// Systems to user rect.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The dest.</param>
        void SysToUserRect(ref TeltaTro.MelsaNex.MiGeometry.LRect src, ref TeltaTro.MelsaNex.MiGeometry.DRect dest);
    }
}
