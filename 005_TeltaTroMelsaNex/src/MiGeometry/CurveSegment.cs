using System;

namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// Represents an OGC Simple Feature <see cref="CurveSegment"/>.
    /// A <see cref="CurveSegment"/> is a continuous simple bounded curve.
    /// This is an abstract class that defines methods that child classes must implement.
    /// </summary>
    public abstract class CurveSegment : Geometry, IDisposable
    {
        #region Public Properties

        /// <summary>
        /// Gets the <see cref="TeltaTro.MiPro.MiGeometry.CurveSegmentType"/> (Arc or LineString) of the CurveSegment-derived object.
        /// </summary>
        /// <value>
        /// The CurveSegmentType of the object.
        /// </value>
        public abstract CurveSegmentType CurveSegmentType { get; }

        #endregion Public Properties

        #region Protected Constructors

        /// <summary>
        /// Top-level segment. It has no parent, and the coordinate system is taken as given.
        /// </summary>
        internal CurveSegment(CoordSys coordSys)
            : base(coordSys)
        {
        }

        /// <summary>
        /// Segment owned by a parent. Geometry(parent) throws ArgumentException for an invalid
        /// parent and copies the parent's coordinate system.
        /// </summary>
        internal CurveSegment(Geometry parent)
            : base(parent)
        {
        }

        #endregion Protected Constructors

        #region Public Methods

        /// <summary>
        /// Performs application defined tasks associated with freeing,
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        public abstract void Dispose();

        #endregion Public Methods

        /// <summary>
        /// Gets the dimension of the underlying <see cref="Geometry"/> type.
        /// </summary>
        /// <value>
        /// This readonly property will return an int with one of the following values:
        /// 0 for a point, 1 for a curve, or 2 for a surface
        /// </value>
        public override int GeometryDimension
        {
            // Every curve segment is one-dimensional, whatever its subtype.
            get { return 1; }
        }
    }
}
