/*
 * Implements the geometry and coordinate-system interfaces in memory so that geometry classes can
 * be tested without a native engine. The static constructor registers the one Instance with
 * GeometryFactory and CoordSysFactory, and only then creates CoordSys, so reading either static
 * field sets the factories up first. Objects are GeoObj values: Kind decides the Is* answers,
 * Polys holds one LPoint array per polygon, and Members holds the objects copied into a
 * collection. Coordinates are multiplied by 100 from user to engine units and divided by 100 on
 * the way back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TeltaTro.MelsaNex.Controllers;
using TeltaTro.MelsaNex.MiGeometry;

namespace Tests.MiGeometry
{
    // The host's geometry engine, as a test hands it in: objects keep their polygons in memory;
    // the coordinate system scales user units by 100.
    public class FakeGeometryEngine : IGeoObjectFactory, ICoordSysFactory, ICoordSys
    {
        public static readonly FakeGeometryEngine Instance = new FakeGeometryEngine();
        public static readonly CoordSys CoordSys;

        static FakeGeometryEngine()
        {
            // Initialize takes its argument by ref, so the instance is first held in locals of the
            // interface types.
            IGeoObjectFactory g = Instance;
            ICoordSysFactory c = Instance;
            GeometryFactory.Initialize(ref g);
            CoordSysFactory.Initialize(ref c);
            CoordSys = new CoordSys("4326");
        }

        public class GeoObj : IGeoObject
        {
            public string Kind;
            public readonly List<LPoint[]> Polys = new List<LPoint[]>();
            public readonly List<GeoObj> Members = new List<GeoObj>();
            /// <summary>
            /// Counts Finish calls, so a test can check that an object was finished exactly once.
            /// </summary>
            public int Finished;
            /// <summary>
            /// Always an empty rectangle; no bounds are computed.
            /// </summary>
            public LRect Mbr() { return new LRect(); }
            public bool Finish(bool c, bool w) { Finished++; return true; }
            public bool IsNodeObject() { return Kind == "point"; }
            public bool IsArc() { return false; }
            public bool IsEllipse() { return false; }
            public bool IsLine() { return false; }
            public bool IsPline() { return Kind == "pline"; }
            /// <summary>
            /// Only polygons count, so a collection with members but no polygons reports empty.
            /// </summary>
            public bool IsEmpty() { return Polys.Count == 0; }
            public bool IsClosed() { return Kind == "region"; }
            public bool IsLinear() { return Kind == "pline"; }
            public bool IsPoint() { return Kind == "point"; }
            public bool IsRect() { return false; }
            public bool IsRegion() { return Kind == "region"; }
            public bool IsRoundRect() { return false; }
            public bool IsTextObj() { return false; }
            public bool IsMpoint() { return Kind == "mpoint"; }
            public bool IsCollection() { return Kind == "collection"; }
            public void CalcNodeObjectBounds() { }
            public UIntPtr GetUnManagedInternal() { return UIntPtr.Zero; }
            /// <summary>
            /// Copies count nodes of polygon p, starting at node n, into the start of nodes;
            /// indexes out of range make Array.Copy throw.
            /// </summary>
            public bool GetNodes(int p, int n, LPoint[] nodes, int count) { Array.Copy(Polys[p], n, nodes, 0, count); return true; }
            /// <summary>
            /// Sums over all polygons: polygons of 5 and 3 nodes give 8.
            /// </summary>
            public int GetNodesCount() { return Polys.Sum(p => p.Length); }
            public int GetNodesCount(int p) { return Polys[p].Length; }
            public int GetPolyCount() { return Polys.Count; }
            public void Dispose() { }
        }

        public IGeoObject CreatePoint(LPoint pnt) { var o = new GeoObj { Kind = "point" }; o.Polys.Add(new[] { pnt }); return o; }
        /// <summary>
        /// Keeps only the first count points as a single polygon; a count past the array's end
        /// takes all the points.
        /// </summary>
        public IGeoObject CreateMultiPoint(LPoint[] pnts, int count) { var o = new GeoObj { Kind = "mpoint" }; o.Polys.Add(pnts.Take(count).ToArray()); return o; }
        public IGeoObject CreatePolyline() { return new GeoObj { Kind = "pline" }; }
        public IGeoObject CreateRegion() { return new GeoObj { Kind = "region" }; }
        public IGeoObject CreateCollection() { return new GeoObj { Kind = "collection" }; }

        public bool InsertNodessInObject(IGeoObject geoObject, int polyIndex, int nodeIndex, LPoint[] nodes, int count, double[] z, double[] m)
        {
            var o = (GeoObj)geoObject;
            while (o.Polys.Count <= polyIndex) o.Polys.Add(new LPoint[0]);
            var list = o.Polys[polyIndex].ToList();
            // nodeIndex must lie between 0 and the polygon's current length, or InsertRange
            // throws.
            list.InsertRange(nodeIndex, nodes.Take(count));
            o.Polys[polyIndex] = list.ToArray();
            return true;
        }

        public int AddPolygonAndHoles(IGeoObject geoObject, int polygonsCount, int totalNodesCount)
        {
            var o = (GeoObj)geoObject;
            // Returns the index of the first polygon added, and totalNodesCount is ignored. On an
            // object with 1 polygon, adding 3 returns 1 and leaves 4.
            int first = o.Polys.Count;
            for (int i = 0; i < polygonsCount; i++) o.Polys.Add(new LPoint[0]);
            return first;
        }

        /// <summary>
        /// Stores the same GeoObj reference, so tests can compare members by identity;
        /// allowOverride is ignored.
        /// </summary>
        public bool CopyObjectIntoCollection(IGeoObject collection, IGeoObject geoObject, bool allowOverride)
        {
            ((GeoObj)collection).Members.Add((GeoObj)geoObject);
            return true;
        }

        /// <summary>
        /// Every init returns the engine itself and ignores its argument, so all coordinate systems
        /// share the one scale.
        /// </summary>
        public ICoordSys InitDefaultCSys() { return this; }
        public ICoordSys InitCSysAsDefaultLl() { return this; }
        public ICoordSys InitNoOpCSys() { return this; }
        public ICoordSys InitCSysFromMapBasicString(string s) { return this; }
        public ICoordSys InitCSysFromEpsgCode(int code) { return this; }

        public void UserToSys(DPoint[] src, LPoint[] dest, int count) { UserToSys(src, dest, 0, count); }
        public void UserToSys(DPoint[] src, LPoint[] dest, int start, int count)
        {
            // Converts indexes start through start+count-1, writing each to the same index in
            // dest.
            for (int i = start; i < start + count; i++) dest[i] = UserToSys(src[i]);
        }
        /// <summary>
        /// User (1, 2) becomes (100, 200).
        /// </summary>
        public LPoint UserToSys(DPoint p) { return new LPoint(p.X * 100, p.Y * 100); }
        /// <summary>
        /// The int cast truncates toward zero, so 1.239 becomes 123 and -1.239 becomes -123.
        /// </summary>
        public void UserToSysRect(ref DRect src, ref LRect dest) { dest = new LRect((int)(src.X1 * 100), (int)(src.Y1 * 100), (int)(src.X2 * 100), (int)(src.Y2 * 100)); }
        public void SysToUser(LPoint[] src, DPoint[] dest, int count) { SysToUser(src, dest, 0, count); }
        public void SysToUser(LPoint[] src, DPoint[] dest, int start, int count)
        {
            for (int i = start; i < start + count; i++) dest[i] = SysToUser(src[i]);
        }
        /// <summary>
        /// Dividing by 100.0 keeps the fraction: 150 becomes 1.5.
        /// </summary>
        public DPoint SysToUser(LPoint p) { return new DPoint(p.X / 100.0, p.Y / 100.0); }
        public void SysToUserRect(ref LRect src, ref DRect dest) { dest = new DRect(src.X1 / 100.0, src.Y1 / 100.0, src.X2 / 100.0, src.Y2 / 100.0); }
    }
}
