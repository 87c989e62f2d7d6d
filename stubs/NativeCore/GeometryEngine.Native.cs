// Stand-in for the native core of the application (not in the tree): its geometry objects and
// coordinate systems, as 006's mGeoObject, mGeoObjectFactory, mCoordSys and WMTS helpers reach
// them. Objects live in native memory (their first byte is the object type, as the core's are)
// and keep their polygons' nodes in the core's integer coordinates; a coordinate system maps its
// bounds onto those integers. The stand-in knows longitude/latitude (EPSG 4000-4999, as WGS 84)
// and the web Mercator projection (EPSG 3857); it has no other projections.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

/// <summary>A geometry object of the core: its first byte is the object type.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
public struct OBJECT
{
    public byte Type;
}

/// <summary>A coordinate system of the core.</summary>
[StructLayout(LayoutKind.Sequential, Size = 912)]
public struct CSYS
{
    /// <summary>0: no conversion (integer user units), 1: longitude/latitude, 2: web Mercator (metres).</summary>
    public int Kind;
    public int HasBounds;
    public double MinX, MinY, MaxX, MaxY;
}

internal partial class Module1
{
    const int CoordMin = -1000000000, CoordMax = 1000000000;
    const double EarthRadius = 6378137.0;

    // ---- memory ----
    internal static unsafe void* dsc(ulong size) { return malloc(size); }
    internal static unsafe void dse(char* p) { free(p); }

    // ---- coordinate systems ----
    static unsafe void SetCSYS(CSYS* csys, int kind, double minX, double minY, double maxX, double maxY)
    {
        csys->Kind = kind;
        csys->HasBounds = 0;
        csys->MinX = minX;
        csys->MinY = minY;
        csys->MaxX = maxX;
        csys->MaxY = maxY;
    }

    internal static unsafe void InitCSYSAsDefaultLL(CSYS* csys) { SetCSYS(csys, 1, -180, -90, 180, 90); }

    internal static unsafe void InitNoOpCSYS(CSYS* csys) { SetCSYS(csys, 0, CoordMin, CoordMin, CoordMax, CoordMax); }

    /// <summary>The session's coordinate system: longitude/latitude until a MapBasic Set CoordSys changes it.</summary>
    internal static unsafe void InitDefaultCSYS(CSYS* csys) { InitCSYSAsDefaultLL(csys); }

    /// <summary>An EPSG code's coordinate system; 0 when the stand-in does not know it.</summary>
    internal static unsafe short POSCToCSYS(int code, CSYS* csys)
    {
        if (code >= 4000 && code <= 4999)
            InitCSYSAsDefaultLL(csys);
        else if (code == 3857 || code == 900913)
            SetCSYS(csys, 2, -Math.PI * EarthRadius, -Math.PI * EarthRadius, Math.PI * EarthRadius, Math.PI * EarthRadius);
        else
            return 0;
        return 1;
    }

    /// <summary>A MapBasic CoordSys clause: Earth Projection 1 (longitude/latitude) or 10 (web Mercator), with its Bounds.</summary>
    internal static unsafe void StringToCSYS(CSYS* csys, char* text, int flags)
    {
        string clause = new string(text);
        if (Regex.IsMatch(clause, @"Earth\s+Projection\s+10\s*,", RegexOptions.IgnoreCase))
            POSCToCSYS(3857, csys);
        else if (Regex.IsMatch(clause, @"Earth\s+Projection\s+1\s*,", RegexOptions.IgnoreCase))
            InitCSYSAsDefaultLL(csys);
        else
            InitNoOpCSYS(csys);
        var bounds = Regex.Match(clause, @"Bounds\s*\(\s*([^,\s]+)\s*,\s*([^)\s]+)\s*\)\s*\(\s*([^,\s]+)\s*,\s*([^)\s]+)\s*\)", RegexOptions.IgnoreCase);
        if (bounds.Success)
            SetCSYSBounds(csys, Number(bounds.Groups[1].Value), Number(bounds.Groups[2].Value), Number(bounds.Groups[3].Value), Number(bounds.Groups[4].Value));
    }

    static double Number(string text) { return double.Parse(text, CultureInfo.InvariantCulture); }

    internal static unsafe void SetCSYSBounds(CSYS* csys, double x1, double y1, double x2, double y2)
    {
        csys->MinX = Math.Min(x1, x2);
        csys->MinY = Math.Min(y1, y2);
        csys->MaxX = Math.Max(x1, x2);
        csys->MaxY = Math.Max(y1, y2);
        csys->HasBounds = 1;
    }

    internal static unsafe string CSYSToMapBasicString(CSYS* csys)
    {
        string clause = csys->Kind == 1 ? "CoordSys Earth Projection 1, 104"
            : csys->Kind == 2 ? "CoordSys Earth Projection 10, 157, \"m\", 0" : "CoordSys NonEarth Units \"m\"";
        if (csys->HasBounds != 0)
            clause += string.Format(CultureInfo.InvariantCulture, " Bounds ({0}, {1}) ({2}, {3})", csys->MinX, csys->MinY, csys->MaxX, csys->MaxY);
        return clause;
    }

    /// <summary>Metres in one unit of the coordinate system: a degree at the equator, or a metre.</summary>
    internal static unsafe double CSYSUnitInMeters(CSYS* csys)
    {
        return csys->Kind == 1 ? Math.PI * EarthRadius / 180.0 : 1.0;
    }

    /// <summary>Converts a rectangle between two coordinate systems; 0 when one of them has no earth coordinates.</summary>
    internal static unsafe short TransformRect(CSYS* from, CSYS* to, double* x1, double* y1, double* x2, double* y2)
    {
        if (from->Kind == 0 || to->Kind == 0)
            return 0;
        if (from->Kind != to->Kind)
        {
            Transform(from->Kind, to->Kind, x1, y1);
            Transform(from->Kind, to->Kind, x2, y2);
        }
        return 1;
    }

    static unsafe void Transform(int fromKind, int toKind, double* x, double* y)
    {
        if (fromKind == 1)
        {
            *x = *x * Math.PI / 180.0 * EarthRadius;
            *y = Math.Log(Math.Tan(Math.PI / 4 + *y * Math.PI / 360.0)) * EarthRadius;
        }
        else
        {
            *x = *x / EarthRadius * 180.0 / Math.PI;
            *y = (2 * Math.Atan(Math.Exp(*y / EarthRadius)) - Math.PI / 2) * 180.0 / Math.PI;
        }
    }

    /// <summary>User coordinates to the core's integers: the bounds span CoordMin to CoordMax.</summary>
    internal static unsafe void UserToSysPnt(CSYS* csys, double x, double y, int* sysX, int* sysY)
    {
        *sysX = (int)Math.Round(CoordMin + (x - csys->MinX) / (csys->MaxX - csys->MinX) * ((double)CoordMax - CoordMin), MidpointRounding.AwayFromZero);
        *sysY = (int)Math.Round(CoordMin + (y - csys->MinY) / (csys->MaxY - csys->MinY) * ((double)CoordMax - CoordMin), MidpointRounding.AwayFromZero);
    }

    internal static unsafe void SysToUserPnt(CSYS* csys, int sysX, int sysY, double* x, double* y)
    {
        *x = csys->MinX + (sysX - (double)CoordMin) / ((double)CoordMax - CoordMin) * (csys->MaxX - csys->MinX);
        *y = csys->MinY + (sysY - (double)CoordMin) / ((double)CoordMax - CoordMin) * (csys->MaxY - csys->MinY);
    }

    // ---- objects: a handle is the object's address; its polygons are kept beside it ----
    class ObjectNodes
    {
        public readonly List<List<int[]>> Polys = new List<List<int[]>>();
        public readonly Dictionary<byte, ObjectNodes> Parts = new Dictionary<byte, ObjectNodes>();
    }

    static readonly Dictionary<ulong, ObjectNodes> _objects = new Dictionary<ulong, ObjectNodes>();

    static unsafe ObjectNodes Nodes(OBJECT* obj) { return _objects[(ulong)obj]; }

    /// <summary>A new empty object of the type (1 point, 4 polyline, 5 region, 13 multipoint, 14 collection).</summary>
    internal static unsafe ulong CreateMIObject(byte type)
    {
        var obj = (OBJECT*)malloc(8);
        obj->Type = type;
        _objects.Add((ulong)obj, new ObjectNodes());
        return (ulong)obj;
    }

    internal static unsafe void FreeMIObject(ulong handle)
    {
        if (_objects.Remove(handle))
            free((void*)handle);
    }

    internal static unsafe OBJECT* LockMIObject(ulong handle) { return (OBJECT*)handle; }
    internal static void UnLockMIObject(ulong handle) { }

    /// <summary>Adds empty polygons; the index of the first one.</summary>
    internal static unsafe int ObjAddPolys(OBJECT* obj, int count)
    {
        var polys = Nodes(obj).Polys;
        int first = polys.Count;
        for (int i = 0; i < count; i++)
            polys.Add(new List<int[]>());
        return first;
    }

    /// <summary>Inserts nodes (x, y pairs) into a polygon, adding polygons up to it; the stand-in keeps no z or m values.</summary>
    internal static unsafe short ObjInsertNodes(OBJECT* obj, int poly, int node, int* xy, int count, double* z, double* m)
    {
        var polys = Nodes(obj).Polys;
        while (polys.Count <= poly)
            polys.Add(new List<int[]>());
        if (node < 0 || node > polys[poly].Count)
            return 0;
        polys[poly].InsertRange(node, Enumerable.Range(0, count).Select(i => new[] { xy[2 * i], xy[2 * i + 1] }));
        return 1;
    }

    internal static unsafe int ObjPolyCount(OBJECT* obj) { return Nodes(obj).Polys.Count; }

    /// <summary>The nodes of one polygon, or of all (poly -1).</summary>
    internal static unsafe int ObjNodeCount(OBJECT* obj, int poly)
    {
        var polys = Nodes(obj).Polys;
        return poly < 0 ? polys.Sum(p => p.Count) : poly < polys.Count ? polys[poly].Count : 0;
    }

    internal static unsafe short ObjGetNodes(OBJECT* obj, int poly, int node, int* xy, int count)
    {
        var polys = Nodes(obj).Polys;
        if (poly < 0 || poly >= polys.Count || node < 0 || node + count > polys[poly].Count)
            return 0;
        for (int i = 0; i < count; i++)
        {
            xy[2 * i] = polys[poly][node + i][0];
            xy[2 * i + 1] = polys[poly][node + i][1];
        }
        return 1;
    }

    /// <summary>The bounding rectangle (x1, y1, x2, y2) of the object's nodes and parts.</summary>
    internal static unsafe void ObjMBR(OBJECT* obj, int* rect)
    {
        var nodes = AllNodes(Nodes(obj)).ToList();
        rect[0] = nodes.Count == 0 ? 0 : nodes.Min(n => n[0]);
        rect[1] = nodes.Count == 0 ? 0 : nodes.Min(n => n[1]);
        rect[2] = nodes.Count == 0 ? 0 : nodes.Max(n => n[0]);
        rect[3] = nodes.Count == 0 ? 0 : nodes.Max(n => n[1]);
    }

    static IEnumerable<int[]> AllNodes(ObjectNodes nodes)
    {
        return nodes.Polys.SelectMany(p => p).Concat(nodes.Parts.Values.SelectMany(AllNodes));
    }

    internal static unsafe short FinishObjectGeometry(OBJECT* obj, short calcCentroid) { return 1; }
    internal static unsafe short FinishObjectGeometryRespectingWithinFlags(OBJECT* obj, short calcCentroid) { return 1; }
    internal static unsafe void CalcPolyObjBounds(OBJECT* obj) { }

    internal static unsafe short ObjIsClosed(OBJECT* obj)
    {
        return (short)(obj->Type == 5 || obj->Type == 7 || obj->Type == 8 || obj->Type == 9 ? 1 : 0);
    }

    internal static unsafe short IsObjectEmpty(OBJECT* obj) { return (short)(AllNodes(Nodes(obj)).Any() ? 0 : 1); }

    /// <summary>
    /// Copies an object into a collection's part of its kind (region, polyline, or multipoint for
    /// points); a part already there is replaced only when overriding is allowed.
    /// </summary>
    internal static unsafe short CopyObjIntoCollection(OBJECT* collection, OBJECT* obj, short allowOverride)
    {
        byte part = obj->Type == 1 ? (byte)13 : obj->Type;
        var parts = Nodes(collection).Parts;
        if (collection->Type != 14 || (part != 4 && part != 5 && part != 13) || (parts.ContainsKey(part) && allowOverride == 0))
            return 0;
        var copy = new ObjectNodes();
        foreach (var poly in Nodes(obj).Polys)
            copy.Polys.Add(new List<int[]>(poly));
        parts[part] = copy;
        return 1;
    }
}
