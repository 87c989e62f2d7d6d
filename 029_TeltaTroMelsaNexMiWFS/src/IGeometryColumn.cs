namespace TeltaTro.MelsaNex.MiWFS
{
    ///<summary>IGeometryColumn</summary>
    public interface IGeometryColumn : IColumn
    {
        /// <summary>
        /// Gets the default coordinate system of the Geometry contained in a feature collection
        /// </summary>
        MiGeometry.CoordSys CoordSys { get; }
    }
}
