using System;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.MiGeometry
{
    /// <summary>
    /// Represents an OGC Simple Feature <see cref="Geometry"/>.
    /// This is an abstract class that defines methods that child classes must implement
    /// </summary>
    public abstract class Geometry
    {
        #region Private Fields

        /// <summary>
        /// Null until a derived constructor calls SetInternal. SetInvalid resets it to null.
        /// </summary>
        private IGeoObject _internalGeoObject;
        /// <summary>
        /// Only meaningful on a root geometry, because parts read and set the root's flag instead.
        /// </summary>
        private bool _bBoundsFinished;
        private readonly CoordSys _coordSys;
        /// <summary>
        /// Set false only by SetInvalid. A part cannot be created under a parent whose flag is
        /// false.
        /// </summary>
        private bool _valid;
        /// <summary>
        /// Set once in the constructor: null for top-level geometries, the owner for parts.
        /// </summary>
        private readonly Geometry _parentGeometry;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Gets the <see cref="GeometryType"/> of the <see cref="Geometry"/>-derived object.
        /// </summary>
        /// <value>
        /// The <see cref="GeometryType"/> of the object.
        /// </value>
        public abstract GeometryType Type { get; }

        /// <summary>
        /// Gets the dimension of the underlying <see cref="Geometry"/> type.
        /// </summary>
        /// <value>
        /// This readonly property will return an int with one of the following values:
        /// 0 for a point, 1 for a curve, or 2 for a surface
        /// </value>
        public abstract int GeometryDimension { get; }

        /// <summary>
        /// Gets the coordinate dimension of the underlying <see cref="Geometry"/> type.
        /// </summary>
        /// <value>
        /// This readonly property will return an int with either 2 or 3 as the value.
        /// </value>
        public virtual int CoordinateDimension
        {
            get { return 2; }
        }

        /// <summary>
        /// Gets a value indicating if the current geometry is part of another geometry.
        /// </summary>
        /// <value>
        /// This is relatively obscure for the .NET developer.
        /// This property will return false if the geometry is standalone, such as a Curve, Multi-Polygon, or Feature Geometry Collection.
        /// This readonly property will return true if the geometry part of another geometry, such as a Polygon.
        /// That is, Polygon is a part of a Multi Polygon.
        /// This helps in  determining whether or not the current geometry has a parent.
        /// </value>
        public virtual bool IsGeometryPart
        {
            // Reads _parentGeometry, which only the part constructor sets.
            get { return _hasGeometryParent; }
        }

        /// <summary>
        /// Gets the parent geometry of the current geometry.
        /// </summary>
        /// <value>
        /// The parent geometry of the current geometry.
        /// </value>
        public Geometry ParentGeometry
        {
            get { return _parentGeometry; }
        }

        #endregion Public Properties

        #region Internal or Private Properties

        /// <summary>
        /// Return true if the geometry is not standalone
        /// </summary>
        internal bool _hasGeometryParent
        {
            get { return _parentGeometry != null; }
        }

        /// <summary>
        /// Returns the topmost geometry parent
        /// </summary>
        internal Geometry _rootGeometryParent
        {
            get
            {
                // Recurses through _parentGeometry. The depth equals the nesting depth of the
                // part.
                if (_hasGeometryParent)
                    return _parentGeometry._rootGeometryParent;

                return this;
            }
        }

        #endregion Internal or Private Properties

        #region Constructors

        /// <summary>
        /// Must be a top level geometry
        /// </summary>
        /// <param name="coordSys"></param>
        protected Geometry(CoordSys coordSys)
        {
            // Nothing is checked here. Derived constructors test coordSys for null only after this
            // has stored it.
            _coordSys = coordSys;
            _valid = true;
            _parentGeometry = null;
            _isFinished = false;
        }

        /// <summary>
        /// Part of another geometry
        /// </summary>
        /// <param name="parent"></param>
        protected Geometry(Geometry parent)
        {
            // A null parent throws NullReferenceException here, not ArgumentException.
            if (parent._valid)
            {
                // A part always shares its parent's CoordSys.
                _coordSys = parent._coordSys;
                _valid = true;
                _parentGeometry = parent;
                _isFinished = false;
            }
            else
                throw new ArgumentException("TeltaTro.Geometry.InvalidParent");
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// /// Returns the String representation of the structure defining the current geometry.
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            return TypeName;
        }

        /// <summary>
        /// Gets a string representation of the type of the object.
        /// </summary>
        /// <value>
        /// The type of this object represented as a string.
        /// </value>
        public abstract string TypeName { get; }
        
        /// <summary>
        /// Gets the <see cref="MiGeometry.CoordSys"/> of the object. 
        /// Coordinate system value cannot be null.
        /// </summary>
        /// <value>
        /// The Coordinate system of the Geometry.
        /// </value>
        public virtual CoordSys CoordSys
        {
            get
            {
                return _coordSys;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is valid.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsValid
        {
            get
            {
                return _valid;
            }
        }


        /// <summary>
        /// Invalidates this instance.
        /// </summary>
        internal virtual void SetInvalid()
        {
            _valid = false;
            // After this, GetInternal returns null, because the geometry parent is also cleared.
            _internalGeoObject = null;
            // Also need to invalidate this geometry's geometry parent.
            _geometryParent = null;
        }
     
        /// <summary>
        /// Gets or sets a value indicating whether this instance is finished.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is finished; otherwise, <c>false</c>.
        /// </value>
        internal bool _isFinished { get; set; }

        /// <summary>
        /// Finishes the specified b calc centroid.
        /// </summary>
        /// <param name="bCalcCentroid">if set to <c>true</c> [b calc centroid].</param>
        /// <param name="bWithinAlreadySet">if set to <c>true</c> [b within already set].</param>
        /// <returns></returns>
        internal bool Finish(bool bCalcCentroid, bool bWithinAlreadySet)
        {
            // Finish reaches the engine at most once per instance. Later calls return true without
            // touching it.
            if (!_isFinished)
            {
                // Set before the engine call, so a Finish that returns false is not retried.
                _isFinished = true;
                IGeoObject geoObj = GetInternal();

                // With no internal object, the first call also returns true.
                if (geoObj != null)
                    return geoObj.Finish(bCalcCentroid, bWithinAlreadySet);
            }

            return true;
        }

        /// <summary>
        /// Determines whether bounds are finished.
        /// </summary>
        /// <returns></returns>
        internal bool IsBoundsFinished()
        {
            // A part reports its root's state instead of its own.
            if (!HasGeometryParent)
                return _bBoundsFinished;

            return RootGeometryParent.IsBoundsFinished();
        }

        /// <summary>
        /// Finishes the bounds.
        /// </summary>
        internal void FinishBounds()
        {
            // A part finishes its root's bounds instead of its own.
            if (HasGeometryParent)
            {
                RootGeometryParent.FinishBounds();
                return;
            }

            // This method solely sets the bounds rectangle for an arc or collection although in reality
            // it's not really required (it'll work itself out at a later date). However, for node objects
            // e.g. points, it's actually necessary.

            if (!_bBoundsFinished)
            {
                IGeoObject geoObject = GetInternal();
                if (geoObject != null)
                {
                    // Node objects need their bounds computed explicitly. Arcs and collections get
                    // them from a plain Finish.
                    if (geoObject.IsNodeObject())
                    {
                        geoObject.CalcNodeObjectBounds();
                    }
                    else if (geoObject.IsArc() || geoObject.IsCollection())
                    {
                        geoObject.Finish(false, false);
                    }

                    // Only set when an internal object exists, so a geometry without one is tried
                    // again on the next call.
                    _bBoundsFinished = true;
                }
            }
        }

        /// <summary>
        /// Returns an <see cref="IGeoObject"/> corresponding to the current <see cref="Geometry"/> class.
        /// </summary>
        /// <returns></returns>
        public virtual IGeoObject GetInternal()
        {
            // The geometry's own object comes first, then the geometry parent's, then null.
            if (_internalGeoObject != null)
                return _internalGeoObject;

            if (HasGeometryParent)
                return _geometryParent.GetInternal();

            return null;
        }

        /// <summary>
        /// Sets the internal.
        /// </summary>
        /// <param name="geoObject">The geo object.</param>
        internal void SetInternal(IGeoObject geoObject)
        {
            _internalGeoObject = geoObject;
        }

        /// <summary>
        /// Determines whether this instance has a native TeltaTro geometry parent structure.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance has a native TeltaTro geometry parent structure; otherwise, <c>false</c>.
        /// </returns>
        internal bool HasGeometryParent
        {
            get
            {
                // Reads _geometryParent, not the _parentGeometry set by the part constructor.
                // IsGeometryPart and _rootGeometryParent read _parentGeometry.
                return _geometryParent != null;
            }
        }

        /// <summary>
        /// Gets the native TeltaTro parent geometry struct.
        /// </summary>
        /// <value>
        /// The geometry parent.
        /// </value>
        internal Geometry _geometryParent { get; private set; }

        /// <summary>
        /// Gets the root geometry parent.
        /// If the geom has a parent geometry, the parent will be returned.
        /// Otherwise, the oldGeom pointer is returned.
        /// </summary>
        /// <value>
        /// The root geometry parent.
        /// </value>
        internal Geometry RootGeometryParent
        {
            get
            {
                // Recurses through _geometryParent up to a geometry that has none.
                if (!HasGeometryParent)
                    return this;

                return _geometryParent.RootGeometryParent;
            }
        }

        #endregion Public Methods
    }
}
