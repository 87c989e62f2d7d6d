using System;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// Process-wide wrapper around the ICoordSysFactory that the host hands to Initialize. Every
    /// EPSG-based CoordSys goes through it.
    /// </summary>
    public sealed class CoordSysFactory
    {
        private static CoordSysFactory _instance;

        private static ICoordSysFactory _factory;

        CoordSysFactory()
        {
        }

        /// <summary>
        /// Gets the instance of the CoordSysFactory
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        /// <exception cref="System.Exception">CoordSysFactory not Initialized</exception>
        public static CoordSysFactory Instance
        {
            get
            {
                if (_instance == null)
                    throw new Exception("CoordSysFactory not Initialized");

                return _instance;
            }
        }

        /// <summary>
        /// Initializes the specified factory.
        /// </summary>
        /// <param name="factory">The factory.</param>
        public static void Initialize(ref ICoordSysFactory factory)
        {
            // Only the first call takes effect. Later calls are ignored, whatever factory they
            // pass, and the first factory stays in use.
            if (_instance == null)
            {
                _instance = new CoordSysFactory();
                _factory = factory;
            }
        }

        /// <summary>
        /// Creates from EPSG code.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <returns></returns>
        internal ICoordSys CreateFromEpsgCode(string code)
        {
            // The code must parse as a 32-bit integer. Convert.ToInt32 throws FormatException for
            // non-numeric text and OverflowException for values outside the int range.
            int epsgCode = System.Convert.ToInt32(code);
            ICoordSys icsys = _factory.InitCSysFromEpsgCode(epsgCode);
            return icsys;
        }

        /// <summary>
        /// Creates from map basic string.
        /// </summary>
        /// <param name="coordSysClause">The coord sys clause.</param>
        /// <returns></returns>
        public CoordSys CreateFromMapBasicString(string coordSysClause)
        {
            // Systems built from a clause are always created with Flip false.
            return new CoordSys(_factory.InitCSysFromMapBasicString(coordSysClause), false);
        }
    }
}
