/*
 * Builds 005's geometry objects and checks what the core makes of them through 006's
 * mGeoObjectFactory and mCoordSys. The test body is a GeometryJobs method that runs inside
 * CoreDomain, where those factories have been initialised. It reads the core region back node by
 * node, and its bounds, through the default longitude/latitude system.
 */
using System.Linq;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.MiGeometry;
using Xunit;

namespace Tests.App006
{
    // 005's geometry model over 006's factories (mGeoObjectFactory, mCoordSys) and the core's objects.
    public class GeometryBridgeTests
    {
        /// <summary>
        /// This goes through CoreDomain because GeometryFactory and CoordSysFactory are only
        /// initialised in that domain's Start.
        /// </summary>
        [Fact] public void APolygonWithAHoleIsMadeInTheCore() => CoreDomain.Run(typeof(GeometryJobs), nameof(GeometryJobs.APolygonWithAHoleIsMadeInTheCore));
    }

    public class GeometryJobs
    {
        /// <summary>
        /// Makes a closed ring whose first point is repeated last. For example, Square(2, 2, 1)
        /// gives (2,2), (2,3), (3,3), (3,2), (2,2).
        /// </summary>
        static DPoint[] Square(double x, double y, double size) =>
            new[] { new DPoint(x, y), new DPoint(x, y + size), new DPoint(x + size, y + size), new DPoint(x + size, y), new DPoint(x, y) };

        public void APolygonWithAHoleIsMadeInTheCore()
        {
            var wgs84 = new CoordSys("4326");
            var polygon = new MultiPolygon(wgs84, new[]
            {
                new Ring(wgs84, CurveSegmentType.Linear, Square(0, 0, 10), false),
                new Ring(wgs84, CurveSegmentType.Linear, Square(2, 2, 1), true),
            });
            var region = polygon.GetInternal();
            Assert.IsType<mGeoObject>(region);
            Assert.True(region.IsRegion() && region.IsClosed() && !region.IsEmpty());
            Assert.Equal(2, region.GetPolyCount());
            // Each of the two rings has five points, closing point included, so the region has 5 +
            // 5 = 10 nodes.
            Assert.Equal(10, region.GetNodesCount());

            // The hole's nodes, back in longitude/latitude through the core's coordinate system.
            ICoordSys longLat = mCoordSys.InitAsFactory().InitCSysAsDefaultLl();
            var hole = new LPoint[5];
            Assert.True(region.GetNodes(1, 0, hole, 5));
            // The points come back through the core's integer coordinates, so they are rounded to
            // 6 places before comparing.
            Assert.Equal(Square(2, 2, 1), hole.Select(p => longLat.SysToUser(p)).Select(p => new DPoint(System.Math.Round(p.X, 6), System.Math.Round(p.Y, 6))));
            Assert.False(region.GetNodes(1, 1, hole, 5));
            LRect sysBounds = region.Mbr();
            DRect bounds = new DRect();
            longLat.SysToUserRect(ref sysBounds, ref bounds);
            // The outer square runs from 0 to 10, so the longitude span is 10.
            Assert.Equal(10, bounds.X2 - bounds.X1, 6);

            var collection = new FeatureGeometryCollection(wgs84, new FeatureGeometry[] { polygon, new Point(wgs84, new DPoint(20, 20)) }).GetInternal();
            Assert.True(collection.IsCollection() && !collection.IsEmpty());
        }
    }
}
