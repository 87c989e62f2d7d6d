/*
 * Tests the geometry types over FakeGeometryEngine by reading back the GeoObj each geometry holds,
 * which shows what it handed the engine. Cs comes from the engine's static field, so first use of
 * the class registers the engine factories before any geometry is built. Square gives five points,
 * going up, right, down and back to the start, which makes a closed ring. With the engine's factor
 * of 100, the second point of a unit square, (0, 1), appears as (0, 100).
 */
using System;
using System.Linq;
using TeltaTro.MelsaNex.MiGeometry;
using Xunit;
using Engine = Tests.MiGeometry.FakeGeometryEngine;

namespace Tests.MiGeometry
{
    public class GeometryTests
    {
        static readonly CoordSys Cs = Engine.CoordSys;

        static DPoint[] Square(double x, double y, double size) =>
            new[] { new DPoint(x, y), new DPoint(x, y + size), new DPoint(x + size, y + size), new DPoint(x + size, y), new DPoint(x, y) };

        /// <summary>
        /// The cast only works because every geometry here was built through FakeGeometryEngine.
        /// </summary>
        static Engine.GeoObj Internal(Geometry g) => (Engine.GeoObj)g.GetInternal();

        [Fact]
        public void RectsAreSortedAndTheirTestsIncludeTheEdges()
        {
            // Corners given in any order are stored sorted: (2, 1, 0, 0) becomes X1 0, Y1 0, X2 2,
            // Y2 1.
            var r = new DRect(2, 1, 0, 0);
            Assert.Equal(new[] { 0.0, 0, 2, 1 }, new[] { r.X1, r.Y1, r.X2, r.Y2 });
            Assert.Equal(new[] { new DPoint(0, 0), new DPoint(0, 1), new DPoint(2, 1), new DPoint(2, 0) }, r.Corners());
            // Edges count as inside: corner (2, 1) is in and (2.1, 1) is not, and rectangles that
            // only touch at x = 2 still overlap.
            Assert.True(r.PointInRect(new DPoint(2, 1)));
            Assert.False(r.PointInRect(new DPoint(2.1, 1)));
            Assert.True(r.RectOverlapsRect(new DRect(2, 0, 3, 1)));
            Assert.False(r.RectOverlapsRect(new DRect(2.5, 0, 3, 1)));
            Assert.True(new DRect(0.5, 0.5, 1, 1).RectInRect(r));
            // RectInRect asks whether the receiver lies inside the argument, so the small
            // rectangle is in r but not the other way round.
            Assert.False(r.RectInRect(new DRect(0.5, 0.5, 1, 1)));
            var l = new LRect(5, 9, 1, 2);
            Assert.Equal(new[] { 1, 2, 5, 9 }, new[] { l.X1, l.Y1, l.X2, l.Y2 });
            var env = new Envelope(Cs, r);
            Assert.Equal(GeometryType.Envelope, env.Type);
        }

        [Fact]
        public void RingMustBeClosedAndIsStoredAsARegionInEngineUnits()
        {
            var ring = new Ring(Cs, CurveSegmentType.Linear, Square(0, 0, 1), false);
            var obj = Internal(ring);
            Assert.True(obj.IsRegion());
            // The second node, (0, 1), is scaled by 100.
            Assert.Equal(new LPoint(0, 100), obj.Polys[0][1]);
            Assert.Equal(5, obj.GetNodesCount());

            // Four points leave the ring open, segment type 7 is out of range, and no points at
            // all is an argument error; the constructor rejects each of them.
            Assert.Throws<InvalidOperationException>(() => new Ring(Cs, CurveSegmentType.Linear, Square(0, 0, 1).Take(4).ToArray(), false));
            Assert.Throws<ArgumentOutOfRangeException>(() => new Ring(Cs, (CurveSegmentType)7, Square(0, 0, 1), false));
            Assert.Throws<ArgumentException>(() => new Ring(Cs, CurveSegmentType.Linear, new DPoint[0], false));
        }

        [Fact]
        public void MultiPolygonGroupsEachExteriorWithTheHolesAfterIt()
        {
            var rings = new[]
            {
                new Ring(Cs, CurveSegmentType.Linear, Square(0, 0, 10), false),
                new Ring(Cs, CurveSegmentType.Linear, Square(1, 1, 1), true),
                new Ring(Cs, CurveSegmentType.Linear, Square(3, 3, 1), true),
                new Ring(Cs, CurveSegmentType.Linear, Square(20, 20, 2), false),
            };
            var mp = new MultiPolygon(Cs, rings);
            var obj = Internal(mp);
            Assert.Equal(4, obj.GetPolyCount());
            // The first X of each polygon, in engine units, shows the order: the exterior at 0,
            // its holes at 100 and 300, then the second exterior at 2000.
            Assert.Equal(new[] { 0, 100, 300, 2000 }, obj.Polys.Select(p => p[0].X));
            // Finish is expected once for the whole multipolygon, not once per ring.
            Assert.Equal(1, obj.Finished);
            Assert.Throws<ArgumentException>(() => new MultiPolygon(Cs, new Ring[0]));
        }

        [Fact]
        public void MultiPolygonSkipsHolesWithoutAnEngineObject()
        {
            // A ring whose engine object could not be made has none.
            Ring NoObject(Ring r)
            {
                // Invokes the non-public SetInvalid by reflection, so the ring ends up with no
                // engine object; this depends on that method's name and its lack of parameters.
                typeof(Geometry).GetMethod("SetInvalid", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(r, null);
                return r;
            }
            var rings = new[]
            {
                new Ring(Cs, CurveSegmentType.Linear, Square(0, 0, 10), false),
                NoObject(new Ring(Cs, CurveSegmentType.Linear, Square(5, 5, 1), true)),
                new Ring(Cs, CurveSegmentType.Linear, Square(1, 1, 1), true),
                NoObject(new Ring(Cs, CurveSegmentType.Linear, Square(6, 6, 1), true)),
                new Ring(Cs, CurveSegmentType.Linear, Square(3, 3, 1), true),
                new Ring(Cs, CurveSegmentType.Linear, Square(20, 20, 2), false),
            };
            var obj = Internal(new MultiPolygon(Cs, rings));
            // The two invalid holes add no polygon, which leaves the same four starting X values
            // as the previous test.
            Assert.Equal(new[] { 0, 100, 300, 2000 }, obj.Polys.Select(p => p[0].X));
        }

        [Fact]
        public void CurvesAndCollectionsCopyTheirPartsInOrder()
        {
            var a = new LineString(Cs, new[] { new DPoint(0, 0), new DPoint(1, 1) });
            var b = new LineString(Cs, new[] { new DPoint(2, 2), new DPoint(3, 3), new DPoint(4, 4) });
            Assert.True(Internal(a).IsPline());
            var curve = new MultiCurve(Cs, new Curve[] { new Curve(Cs, new CurveSegment[] { a }), new Curve(Cs, new CurveSegment[] { b }) });
            // Each part keeps its own node count, 2 then 3, in the order given.
            Assert.Equal(new[] { 2, 3 }, Internal(curve).Polys.Select(p => p.Length));

            var points = new MultiPoint(Cs, new[] { new DPoint(1, 2), new DPoint(3, 4) });
            var inner = new FeatureGeometryCollection(Cs, new FeatureGeometry[] { points });
            // The same points object is passed twice, directly and inside inner; only the direct
            // one is expected in Members, where it is compared by reference.
            var coll = new FeatureGeometryCollection(Cs, new FeatureGeometry[] { curve, inner, points });
            // a nested collection is not copied
            Assert.Equal(new[] { Internal(curve), Internal(points) }, Internal(coll).Members);
            // A null list of parts is rejected.
            Assert.Throws<ArgumentNullException>(() => new FeatureGeometryCollection(Cs, null));
        }
    }
}
