namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// Host-supplied source of coordinate systems. CoordSysFactory uses only the EPSG and clause
    /// creators. The EPSG creator takes the code already parsed to an int.
    /// </summary>
    public interface ICoordSysFactory
    {
        /// <summary>
        /// Inits the default c sys.
        /// </summary>
        /// <returns></returns>
        ICoordSys InitDefaultCSys();

        /// <summary>
        /// Inits the c sys as default ll.
        /// </summary>
        /// <returns></returns>
        ICoordSys InitCSysAsDefaultLl();

        /// <summary>
        /// Inits the no op c sys.
        /// </summary>
        /// <returns></returns>
        ICoordSys InitNoOpCSys();

        /// <summary>
        /// Inits the c sys from map basic string.
        /// </summary>
        /// <param name="pchMbString">The PCH mb string.</param>
        /// <returns></returns>
        ICoordSys InitCSysFromMapBasicString(string pchMbString);

        /// <summary>
        /// Inits the c sys from epsg code.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <returns></returns>
        ICoordSys InitCSysFromEpsgCode(int code);
    }
}
