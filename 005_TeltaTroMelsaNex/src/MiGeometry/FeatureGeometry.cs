using System;

namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// Represents a base class for simple <see cref="Geometry"/> objects (OGC Simple Feature Model).
    /// </summary>
    public abstract class FeatureGeometry : Geometry, IDisposable
    {
        #region Protected Constructors

        /// <summary>
        /// The only constructor, so every feature geometry is top-level and never takes a parent.
        /// </summary>
        internal FeatureGeometry(CoordSys coordSys)
            : base(coordSys)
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
    }
}
