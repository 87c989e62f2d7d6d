using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// A coordinate system that represents an earth-based 2D reference system, and 
    /// defines the underlying system of measurement used 
    /// in the spatial reference system. 
    /// </summary>
    public class CoordSys
    {
        /// <summary>
        /// Initialize a coordinate system with the spcified EpsgCode
        /// </summary>
        /// <param name="epsgCode">The EPSG code of the Coordinate sytem.<para />(http://www.epsg.org/)</param>
        public CoordSys(string epsgCode)
        {
            // CoordSysFactory.Initialize must have run before this, because Instance throws until
            // then.
            CoordSysFactory coordSysFactory = CoordSysFactory.Instance;
            _internalCoordSys = coordSysFactory.CreateFromEpsgCode(epsgCode);
            // Systems built from an EPSG code always start unflipped. Only the two-argument
            // constructor sets Flip.
            Flip = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see href="CoordSys"/> class.
        /// </summary>
        /// <param name="csys">The csys.</param>
        /// <param name="flip">if set to <c>true</c> [flip].</param>
        public CoordSys(ICoordSys csys, bool flip)
        {
            _internalCoordSys = csys;
            Flip = flip;
        }

        /// <summary>
        /// Gets a value indicating whether [flip].
        /// </summary>
        /// <value>
        /// <c>true</c> if [flip]; otherwise, <c>false</c>.
        /// </value>
        public bool Flip { get; private set; }

        /// <summary>
        /// Geometry constructors use this to convert user double coordinates into the engine's
        /// integer coordinates.
        /// </summary>
        internal ICoordSys _internalCoordSys { get; private set; }
    }
}
