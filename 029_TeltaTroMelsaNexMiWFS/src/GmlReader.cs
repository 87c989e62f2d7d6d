using TeltaTro.MelsaNex.MiGeometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Provides methods to read GML elements, to process the result of a WFS query.
    /// </summary>
    public static class GmlReader
    {
        /// <summary>
        /// The default coordinate dimension is 2d.
        /// </summary>
        private const int _defaultCoordinateDimension = 2;

        /// <summary>
        /// Parses GML srsName.  If the element contains srsName, returns its PredefCoordSys value.  If the element
        /// does not contain srsName and a non-null CoordSys is passed as the second argument, return the
        /// passed CoordSys.  If both inputs are null, returns null.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> such that the current element is of some GML geometry type that has a srsName
        /// attribute.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> that is used as a default.  Is returned unchanged if the given element does not
        /// contain a srsName attribute.
        /// </param>
        /// <returns>
        /// A CoordSys.
        /// </returns>
        public static CoordSys ParseSrsName(XmlReader xmlReader, CoordSys csys)
        {
            // MoveToContent skips whitespace, comments and processing instructions, so
            // GetAttribute reads from the element itself rather than from a leading text node.
            xmlReader.MoveToContent();

            CoordSys foundCoordSys = null;
            string value = xmlReader.GetAttribute("srsName");

            if (value != null)
            {
                // The attribute text is passed to the CoordSys constructor as it stands; an empty
                // srsName still makes a new CoordSys and does not fall back to csys.
                foundCoordSys = new CoordSys(value);
            }

            // This fallback applies only when the attribute is missing.
            if (foundCoordSys == null)
            {
                // csys may itself be null, in which case null is returned.
                foundCoordSys = csys;
            }

            return foundCoordSys;
        }

        /// <summary>
        /// Parses the GML srsDimension attribute to find the dimension of the points in the given element.  If
        /// the given element does not have a srsDimension, returns the given parentDimension.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> such that the current element is of some GML geometry type that has a srsName
        /// attribute.
        /// </param>
        /// <param name="parentDimension">
        /// The default dimension value to return if the GML element has no srsDimension attribute.
        /// </param>
        /// <returns>
        /// The dimension of points in this element.  If the gml element has no srsDimension, returns the given
        /// parentDimension.
        /// </returns>
        public static int ParseSrsDimension(XmlReader xmlReader, int parentDimension)
        {
            xmlReader.MoveToContent();

            string value = xmlReader.GetAttribute("srsDimension");
            int result;

            // If value is null, int.TryParse fails returning false.
            if (!int.TryParse(value, out result))
            {
                result = parentDimension;
            }

            return result;
        }

        /// <summary>
        /// Reads the given element and parses coordinates in the format "X Y".
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> that is positioned on a "coord" element.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// A <see cref="DPoint"/> containing the coordinates in the coord element.
        /// </returns>
        public static DPoint ParseCoord(XmlReader xmlReader, WfsNamespaces wfsNamespaces)
        {
            xmlReader.MoveToContent();
            // The reader is expected to sit on a gml:coord whose children come in the order X, Y,
            // then an optional Z; ReadElementString throws if X or Y is missing or out of order.
            xmlReader.ReadStartElement("coord", wfsNamespaces.GmlUri);
            xmlReader.MoveToContent();
            // XmlConvert uses the XML Schema number format, so the decimal separator is always "."
            // and does not depend on the locale.
            var x = XmlConvert.ToDouble(xmlReader.ReadElementString("X", wfsNamespaces.GmlUri));
            xmlReader.MoveToContent();
            var y = XmlConvert.ToDouble(xmlReader.ReadElementString("Y", wfsNamespaces.GmlUri));
            xmlReader.MoveToContent();

            // Z is read past but dropped, because the returned point holds only two coordinates.
            if (xmlReader.IsStartElement("Z", wfsNamespaces.GmlUri))
            {
                xmlReader.Skip();
            }

            xmlReader.MoveToContent();
            xmlReader.ReadEndElement();

            // No axis flip is applied to coord elements, unlike pos and posList.
            return new DPoint(x, y);
        }

        /// <summary>
        /// Reads a double pair in the form "X Y" and returns a DPoint.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:pos element.
        /// </param>
        /// <param name="csys">
        /// The parent <see cref="CoordSys"/> of the DPoint.  The coordinate order may be flipped if the
        /// CoordSys passed in is flipped.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// The <see cref="DPoint"/> parsed from the gml:pos element.
        /// </returns>
        public static DPoint ParsePos(XmlReader xmlReader, CoordSys csys, WfsNamespaces wfsNamespaces)
        {
            xmlReader.MoveToContent();
            if (xmlReader.IsStartElement("pos", wfsNamespaces.GmlUri))
            {
                string posString = xmlReader.ReadElementString("pos", wfsNamespaces.GmlUri);
                // The invariant-style culture makes "." the decimal separator whatever the user's
                // locale is.
                CultureInfo cultureInfo = new CultureInfo(string.Empty, false);
                cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
                cultureInfo.NumberFormat.NumberGroupSeparator = "M";
                // The split is on single spaces, and any values after the second, such as a
                // height, are ignored.
                string[] splitPos = posString.Split(' ');
                // When the coordinate system is flipped, the first number in the text becomes Y
                // and the second becomes X. Example: "10 20" becomes (20,10) under a flipped csys
                // and (10,20) otherwise.
                int i1 = csys.Flip ? 1 : 0;
                int i2 = csys.Flip ? 0 : 1;
                return new DPoint(double.Parse(splitPos[i1], cultureInfo), double.Parse(splitPos[i2], cultureInfo));
            }
            else
            {
                // Unlike ParseCoord, this throws on any element other than gml:pos instead of
                // skipping it.
                throw new XmlException("Expected gml:pos but found " + xmlReader.NamespaceURI + ":" + xmlReader.LocalName);
            }
        }

        /// <summary>
        /// Parses the given XmlReader's current coordPairList element as an array of DPoints.  If the element contains
        /// more than "max" coord pairs, only parses up to max pairs.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> on which the current node is of a gml geometry type.  Usually, gml:posList.
        /// </param>
        /// <param name="min">
        /// The minimum number of points this node can be read to have.  For example, a LinearRing node's minimum point
        /// count is 4, so when reading a LinearRing, min = 4.
        /// </param>
        /// <param name="max">
        /// The maximum number of points to parse out of this node.  Generally int.MaxValue, but must be set
        /// to 2 when parsing MultiCurve/Curve's segments.
        /// </param>
        /// <param name="csys">
        /// The parent <see cref="CoordSys"/> of the parsed points.  The parsed points will have their X and Y
        /// values flipped if this coordsys's Flip property is true.
        /// </param>
        /// <param name="parentDimension">
        /// The dimension of points in this node if it does not contain its own srsDimension attribute.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// An array of <see cref="DPoint"/> s containing the points of this polygon as defined in XML.
        /// </returns>
        /// <exception cref="XmlException">
        /// If the node does not have either gml:posList or gml:coordinates children signifying a list of points
        /// in that node.
        /// </exception>
        private static DPoint[] ParseCoordinatesTypeContainer(
            XmlReader xmlReader,
            int min,
            int max,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            DPoint[] points = null;
            xmlReader.MoveToContent();
            // The depth of the container element is recorded before its start tag is consumed; the
            // pos/coord loop below runs while the reader is inside that element.
            int depth = xmlReader.Depth;

            // The container's own start tag is consumed here without checking its name, so any
            // element holding coordinates is accepted, and the matching end tag is read at the end
            // of this method.
            xmlReader.ReadStartElement();
            xmlReader.MoveToContent();
            if (xmlReader.IsStartElement("coordinates", wfsNamespaces.GmlUri))
            {
                // Parse coordinate pairs, represented by (x,y)
                // Use "." as the default decimal character
                char chDecimal = '.';

                // Use "," as the default coordinate seperator character
                char chCoordinate = ',';

                // Use " " as the default tuple seperator character
                char chTuple = ' ';

                // Determine which decimal character is to be used
                string attr = xmlReader.GetAttribute("decimal");
                if (attr != null)
                {
                    // Only the first character of the decimal, cs and ts attributes is used;
                    // longer values are cut to their first character.
                    chDecimal = attr[0];
                }

                // Determine which coordinate seperator is to be used
                attr = xmlReader.GetAttribute("cs");
                if (attr != null)
                {
                    chCoordinate = attr[0];
                }

                // Determine which tuple seperator is to be used
                attr = xmlReader.GetAttribute("ts");
                if (attr != null)
                {
                    chTuple = attr[0];
                }

                // Split the string based on the tuple seperator
                string[] sTuples = xmlReader.ReadElementString("coordinates", wfsNamespaces.GmlUri).Split(new char[] { chTuple }, StringSplitOptions.RemoveEmptyEntries);

                Debug.WriteLine(sTuples.Length.ToString() + " coordinates found");

                // A culture built from the empty name behaves like the invariant culture; only its
                // decimal separator is replaced, with the character taken from the element's
                // decimal attribute.
                CultureInfo cultureInfo = new CultureInfo(string.Empty, false);
                cultureInfo.NumberFormat.NumberDecimalSeparator = chDecimal.ToString();
                // The group separator is set to a value that never occurs in coordinate text, so
                // that it can never collide with a decimal separator supplied by the decimal
                // attribute. With a decimal of "," and the invariant group separator left in
                // place, both would be the same character.
                cultureInfo.NumberFormat.NumberGroupSeparator = "M";

                // Tuples past max are never parsed, so a two-point request on a longer list
                // returns just the first two points. When the text holds no tuples at all the
                // array is empty rather than null.
                points = new DPoint[Math.Min(sTuples.Length, max)];

                for (int i = 0, count = points.Length; i < count; i++)
                {
                    // Each tuple is split on the coordinate separator and only its first two parts
                    // are used; a tuple with a single part makes the indexing below throw.
                    string[] sTuple = sTuples[i].Split(chCoordinate);

                    // Add a new DPoint to the array
                    points[i] = new DPoint(
                        double.Parse(sTuple[0], cultureInfo),
                        double.Parse(sTuple[1], cultureInfo));
                }
            }
            else if (xmlReader.IsStartElement("posList", wfsNamespaces.GmlUri))
            {
                // The srsDimension read here is the posList's own; when absent, the dimension the
                // caller resolved from the enclosing geometry is used.
                int dim = ParseSrsDimension(xmlReader, parentDimension);
                // A dimension below 2 could not supply both an X and a Y per tuple, and a
                // dimension of 0 would also stall the stride loop below, so it is rejected before
                // any token is read.
                if (dim < 2)
                {
                    throw new XmlException("Expected srsDimension of at least 2 but found " + dim.ToString(CultureInfo.InvariantCulture));
                }

                // Split the string based on the tuple seperator (whitespace)
                string[] posSplit = xmlReader.ReadElementString("posList", wfsNamespaces.GmlUri).Trim(' ').Split(' ');

                // Integer division drops a trailing partial tuple. Example: seven tokens with dim
                // 2 give three points and the seventh token is ignored.
                int tupleCount = posSplit.Length / dim;

                CultureInfo cultureInfo = new CultureInfo(string.Empty, false);
                cultureInfo.NumberFormat.NumberDecimalSeparator = ".";
                cultureInfo.NumberFormat.NumberGroupSeparator = "M";

                points = new DPoint[Math.Min(tupleCount, max)];

                // s counts output points while i steps through the flat token list in strides of
                // dim, so points[s] stays dense whatever the dimension.
                int s = -1;
                // Only the first two values of each tuple are read; any third or later value (such
                // as a height when dim is 3) is stepped over by the stride. Example: "1 2 3 4 5 6"
                // with dim 3 gives tupleCount 2 and points (1,2) and (4,5).
                for (int i = 0, count = points.Length * dim; i < count; i += dim)
                {
                    var x = posSplit[i];
                    var y = posSplit[i + 1];
                    s++;
                    // A normal (flip=false) csys contains XY coordinates where X represents the latitude
                    // and Y represents the longitude.  All wfs services are supposed to return XY coordinates
                    // so csys will contain normal=false.  However, TeltaTro's world csys has flip=true automatically
                    // on creation.  In this case, this code flips the lat/long coordinates parsed from the string
                    // in order to get a geometry projected to TeltaTro world csys.  Otherwise, the geometry
                    // will be off for geometries retrieved with this csys.
                    // On the other hand, if the csys is already flipped by the user, we assume that he wants
                    // the geometry in flipped coords, so we optimize for an already flipped csys.
                    // To support a flip=true csys like ICRS 179019 in a less kludgey way would require flipping
                    // the geometry after parsing the gml and after transforming it but before returning
                    // it to the user. Doable, but would have to be done at a higher level.
                    var x2 = csys.Flip ? double.Parse(y, cultureInfo) : double.Parse(x, cultureInfo);
                    var y2 = csys.Flip ? double.Parse(x, cultureInfo) : double.Parse(y, cultureInfo);
                    // Add a new DPoint to the array
                    points[s] = new DPoint(x2,y2);
                }
            }
            else if (xmlReader.IsStartElement("pos", wfsNamespaces.GmlUri) || xmlReader.IsStartElement("coord", wfsNamespaces.GmlUri))
            {
                ArrayList dPointList = new ArrayList();
                // Child pos/coord elements are read one at a time until the reader comes back to
                // the container's depth. Children that are neither pos nor coord are not consumed
                // in this branch.
                while (xmlReader.Depth > depth)
                {
                    // Once max points are collected, the remaining children are skipped rather
                    // than parsed so that the reader still reaches the container's end tag.
                    // Example: a two-corner envelope written with three pos children keeps the
                    // first two.
                    if (dPointList.Count < max)
                    {
                        if (xmlReader.IsStartElement("pos", wfsNamespaces.GmlUri))
                        {
                            dPointList.Add(ParsePos(xmlReader, csys, wfsNamespaces));
                        }
                        else if (xmlReader.IsStartElement("coord", wfsNamespaces.GmlUri))
                        {
                            dPointList.Add(ParseCoord(xmlReader, wfsNamespaces));
                        }
                    }
                    else
                    {
                        // There are more coordinates in the file than the maximum number of points we're
                        // allowed to parse.
                        xmlReader.Skip();
                    }
                }

                Debug.WriteLine(dPointList.Count.ToString() + " coordinates found");

                // points stays null when no pos or coord child produced a point; callers treat
                // null as "no geometry".
                if (dPointList.Count != 0)
                {
                    points = new DPoint[dPointList.Count];
                    dPointList.CopyTo(points);
                }
            }
            else
            {
                throw new XmlException("Expected gml:coordinates or gml:coord but found " + xmlReader.NamespaceURI + ":" + xmlReader.LocalName);
            }

            // This end tag belongs to the container whose start tag was read above, so every
            // branch must leave the reader inside that same element.
            xmlReader.MoveToContent();
            xmlReader.ReadEndElement();

            return points;
        }

        /// <summary>
        /// If parseCoordinatesTypeContainer returns a non-empty array, returns the single DPoint within.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on an element containing list of coordinate pairs.  Certain properties
        /// are required from this reader.  See the method summary for the exact list.
        /// </param>
        /// <param name="csys">
        /// The <see cref="CoordSys"/> of the element that the XmlReader is positioned on.
        /// If the "cs" attribute for the coordinates element is whitespace (" ").  This element's csys is used
        /// to determine the value of the cs attribute.  If the cs attribute is odd (includes '.', '-' or digits)
        /// then we simply use the csys object's PredefCoordSys value to determine if coordinate components
        /// have to be flipped.
        /// </param>
        /// <param name="parentDimension">
        /// The dimensions of points in the parent element of this node, used if this node has no srsDimension attribute.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// A <see cref="DPoint"/> object parsed from the gml element.
        /// </returns>
        [SuppressMessage(
            "Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity",
            Justification = "Reviewed. Suppression is OK here.")]
        private static DPoint ParseCoordinatesTypeContainer(
            XmlReader xmlReader,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            // A single point is requested with min and max both 1, so any extra points in the text
            // are ignored.
            DPoint[] points = ParseCoordinatesTypeContainer(xmlReader, 1, 1, csys, parentDimension, wfsNamespaces);

            // A null array means the element held pos or coord children but none of them yielded a
            // point.
            if (points == null)
            {
                throw new NullReferenceException("points");
            }

            return points[0];
        }

        /// <summary>
        /// Parses the current element as an array of two DPoints.
        /// </summary>
        /// <param name="xmlReader">
        /// The input <see cref="XmlReader"/>.
        /// </param>
        /// <param name="csys">
        /// The <see cref="CoordSys"/> to use for the DPoints.
        /// </param>
        /// <param name="parentDimension">
        /// The dimension of the parent gml element of this element, to be used when this element does not
        /// have its own srsDimension attribute.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// An array of two <see cref="DPoint"/> s containing the lower left and upper right corners of this
        /// element.
        /// </returns>
        private static DRect ParseCoordinatesTypeContainerAsRect(
            XmlReader xmlReader,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            // Both min and max are 2, so the rectangle is built from the first two corner points
            // found.
            DPoint[] points = ParseCoordinatesTypeContainer(xmlReader, 2, 2, csys, parentDimension, wfsNamespaces);

            if (points == null)
            {
                throw new NullReferenceException("corners");
            }

            // The first point is taken as the lower corner and the second as the upper corner, in
            // the order in which they appear in the text.
            return new DRect(points[0], points[1]);
        }

        /// <summary>
        /// Parses the current element as a point without creating a Geometry (saves a lot of memory).
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:Point element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed point.  The points X,Y values will be
        /// flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// If the "Point" element contains no srsDimension attribute, we use the parent geometry's declared
        /// dimension to parse the point.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// The parsed point as an <see cref="Object"/> of type <see cref="DPoint"/> object.
        /// </returns>
        public static DPoint ParsePointTypeAsDPoint(
            XmlReader xmlReader,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            // The Point's own srsDimension, when present, overrides the parent dimension before
            // its coordinates are read.
            int dim = ParseSrsDimension(xmlReader, parentDimension);

            DPoint[] pair = ParseCoordinatesTypeContainer(xmlReader, 1, 1, csys, dim, wfsNamespaces);

            // A null result means no point could be read; the exception type is chosen here and is
            // not an argument error.
            if (pair == null)
            {
                throw new NullReferenceException("pts");
            }

            return pair[0];
        }

        /// <summary>
        /// Reads a Point element and returns a Point.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:Point element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed point.  The points X,Y values will be
        /// flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// If the "Point" element contains no srsDimension attribute, we use the parent geometry's declared
        /// dimension to parse the point.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// The parsed point as an <see cref="Object"/> of type <see cref="Point"/> point.
        /// </returns>
        public static Point ParsePointType(XmlReader xmlReader, CoordSys csys, int parentDimension, WfsNamespaces wfsNamespaces)
        {
            // The repeated MoveToContent has no further effect once the reader is already on
            // content.
            xmlReader.MoveToContent();
            xmlReader.MoveToContent();

            int dim = ParseSrsDimension(xmlReader, parentDimension);

            // The overload that returns a single DPoint applies the same one-point limit as
            // ParsePointTypeAsDPoint.
            DPoint pair = ParseCoordinatesTypeContainer(xmlReader, csys, dim, wfsNamespaces);
            return new Point(csys, pair);
        }

        /// <summary>
        /// Reads a LineString element and returns its curve representation in a Curve object.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:LineString element.
        /// </param>
        /// <param name="csys">
        /// The parent <see cref="CoordSys"/> to use when constructing the Curve.  The Curve returned
        /// will contain points whose X and Y values are flipped depending on whether this csys's Flip
        /// property is true.
        /// </param>
        /// <param name="parentDimension">
        /// The dimension of points in the parent node, to be used when this node has no srsDimension attribute.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// A <see cref="Curve"/> created from this LineString element.  This curve can be attached to a
        /// MultiCurve which is then assigned to a FeatureGeometry in a Feature contained in a FeatureCollection.
        /// </returns>
        public static Curve ParseLineString(XmlReader xmlReader, CoordSys csys, int parentDimension, WfsNamespaces wfsNamespaces)
        {
            xmlReader.MoveToContent();

            int dim = ParseSrsDimension(xmlReader, parentDimension);

            // A minimum of 2 points is passed in, but the count is not enforced here, so a
            // one-point LineString still becomes a Curve.
            DPoint[] points = ParseCoordinatesTypeContainer(xmlReader, 2, int.MaxValue, csys, dim, wfsNamespaces);

            // A null array yields a null Curve; callers add the result only when it is non-null.
            if (points == null)
            {
                return null;
            }

            // Every LineString becomes one polyline segment that passes through all of its parsed
            // points.
            return new Curve(csys, CurveSegmentType.Linear, points);
        }

        /// <summary>
        /// Parses the current element as an envelope without creating a Geometry (saves a lot of memory).
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:envelope element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed envelope.  The envelope's X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// The parsed envelope as an object of type <see cref="DRect"/>.
        /// </returns>
        public static DRect ParseEnvelopeAsDRect(XmlReader xmlReader, CoordSys csys, WfsNamespaces wfsNamespaces)
        {
            // Envelopes start from two dimensions, since they are not nested inside another
            // geometry whose dimension they could inherit.
            const int parentDimension = 2;
            int dim = ParseSrsDimension(xmlReader, parentDimension);

            return ParseCoordinatesTypeContainerAsRect(xmlReader, csys, dim, wfsNamespaces);
        }

        /// <summary>
        /// Parses Envelope element as an object of type <see cref="Envelope"/>.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:envelope element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed envelope.  The envelope's X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// The parsed envelope as an object of type <see cref="Envelope"/>.
        /// </returns>
        public static Envelope ParseEnvelope(XmlReader xmlReader, CoordSys csys, WfsNamespaces wfsNamespaces)
        {
            xmlReader.MoveToContent();

            const int parentDimension = 2;
            int dim = ParseSrsDimension(xmlReader, parentDimension);

            // The envelope is built in csys with no transformation, so the corners keep the axis
            // order already applied by the coordinate parser.
            return new Envelope(csys, ParseCoordinatesTypeContainerAsRect(xmlReader, csys, dim, wfsNamespaces));
        }

        /// <summary>
        /// Parses Box element as an object of type <see cref="DRect"/>.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:box element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed box.  The box's X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// The parsed envelope as an object of type <see cref="DRect"/>.
        /// </returns>
        public static DRect ParseBoxAsDRect(XmlReader xmlReader, CoordSys csys, WfsNamespaces wfsNamespaces)
        {
            const int parentDimension = 2;
            int dim = ParseSrsDimension(xmlReader, parentDimension);

            return ParseCoordinatesTypeContainerAsRect(xmlReader, csys, dim, wfsNamespaces);
        }

        /// <summary>
        /// Parses Box element as an object of type <see cref="Envelope"/>.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:box element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed box.  The box's X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// The parsed box as an object of type <see cref="Envelope"/>.
        /// </returns>
        public static Envelope ParseBox(XmlReader xmlReader, CoordSys csys, WfsNamespaces wfsNamespaces)
        {
            xmlReader.MoveToContent();

            const int parentDimension = 2;
            int dim = ParseSrsDimension(xmlReader, parentDimension);

            return new Envelope(csys, ParseCoordinatesTypeContainerAsRect(xmlReader, csys, dim, wfsNamespaces));
        }

        /// <summary>
        /// Parses the given gml "boundedBy" element and returns the envelope in a rect object.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned over a gml:boundedBy element.
        /// </param>
        /// <param name="csys">
        /// The CoordSys of the parent node, not yet parsed.  If the parse succeeds, the envelope will use
        /// this CoordSys as its parent, with the X and Y coordinates flipped using this csys's Flip property.
        /// The envelope in the boundedBy node will always use the parent node's CoordSys thus we do
        /// not need to transform envelopes.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// The <see cref="DRect"/> defined by the parsed Envelope object found in the given node.
        /// </returns>
        public static DRect ParseBoundedByAsDRect(XmlReader xmlReader, CoordSys csys, WfsNamespaces wfsNamespaces)
        {
            // When boundedBy holds something other than an Envelope, this zero rectangle is what
            // gets returned, so a caller cannot tell it apart from real bounds at the origin.
            DRect boundedRect = new DRect(0,0,0,0);

            xmlReader.MoveToContent();

            // Both the boundedBy start tag here and its end tag below are consumed, so the reader
            // finishes just after the whole element.
            xmlReader.ReadStartElement("boundedBy", wfsNamespaces.GmlUri);

            xmlReader.MoveToContent();
            if (xmlReader.IsStartElement("Envelope", wfsNamespaces.GmlUri))
            {
                boundedRect = ParseEnvelopeAsDRect(xmlReader, csys, wfsNamespaces);
            }
            else
            {
                // All bounds definitions are currently done using envelopes, so we skip any
                // unexpected XML elements, without failing.
                xmlReader.Skip();
            }

            xmlReader.MoveToContent();
            xmlReader.ReadEndElement();

            return boundedRect;
        }

        /// <summary>
        /// Parses the given element as if it is of type gml:lengthType (""double > 0"), using parent geometry's srsName for dim.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on any gml element that contains a lengthType double value.
        /// </param>
        /// <returns>
        /// The <see cref="double"/> value of the lengthType reader.
        /// </returns>
        public static double ParseLengthTypeAsValue(XmlReader xmlReader)
        {
            xmlReader.MoveToContent();

            // The element's text is read as an XML Schema double; a lengthType element with child
            // elements makes ReadElementString throw.
            return XmlConvert.ToDouble(xmlReader.ReadElementString());
        }

        /// <summary>
        /// Parses a pointMember element and adds the pointProperty it contains to the given DPoint list.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:pointMember element.
        /// </param>
        /// <param name="dPointList"></param>
        /// An <see cref="IList"/> that will be built up as MultiPoint/pointMember elements are parsed into
        /// this function.
        /// <param name="csys">
        /// A <see cref="CoordSys"/> containing the coordinate system of parent multiPoint element we are parsing.
        /// This element may contain its own srsName which will override srsName passed in.
        /// </param>
        /// <param name="parentDimension">
        /// The parent geometry's declared dimension, which will be used when the pointMember element we are parsing
        /// contains no srsName.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        private static void ParsePointMember(
            XmlReader xmlReader,
            IList dPointList,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            xmlReader.MoveToContent();
            // The depth of pointMember is captured before its start tag is consumed, so the loop
            // ends when the reader returns to that level.
            int depth = xmlReader.Depth;
            xmlReader.ReadStartElement();
            xmlReader.MoveToContent();
            while (xmlReader.Depth > depth)
            {
                // Every child of pointMember is treated as a Point; the srsName of the member or
                // point is not read, and the csys passed in is used throughout.
                DPoint p = ParsePointTypeAsDPoint(xmlReader, csys, parentDimension, wfsNamespaces);
                dPointList.Add(p);
                xmlReader.MoveToContent();
            }
            xmlReader.MoveToContent();
            xmlReader.ReadEndElement();
        }

        /// <summary>
        /// Parses a gml:multiPoint element.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:MultiPoint element.
        /// </param>
        /// <param name="dPointList">
        /// An <see cref="IList"/> object which will contain all PointMember's XML points, as DPoint
        /// objects.  So, these are unprojected "world" coordinates.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed points.  The points X,Y values will be
        /// flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// If the "MultiPoint" element contains no srsDimension attribute, we use the parent geometry's declared
        /// dimension to parse the points.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        private static void ParseMultiPoint(
            XmlReader xmlReader,
            IList dPointList,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            // Points are added to the caller's list, so a MultiPoint nested in a MultiGeometry
            // merges into the same point set.
            if (dPointList == null)
            {
                throw new ArgumentNullException("dPointList");
            }

            xmlReader.MoveToContent();
            int depth = xmlReader.Depth;

            if (!xmlReader.IsStartElement("MultiPoint", wfsNamespaces.GmlUri))
            {
                xmlReader.Skip();
            }
            xmlReader.ReadStartElement("MultiPoint", wfsNamespaces.GmlUri);
            xmlReader.MoveToContent();

            // srsDimension is read after the MultiPoint start tag has been consumed, so the
            // attribute is looked for on the first child rather than on the MultiPoint element
            // itself.
            int dim = ParseSrsDimension(xmlReader, parentDimension);

            // Every child is handed to ParsePointMember whatever its name; the loop ends when the
            // reader returns to the MultiPoint's depth, which is its end tag.
            while (xmlReader.Depth > depth)
            {
                ParsePointMember(xmlReader, dPointList, csys, dim, wfsNamespaces);
                xmlReader.MoveToContent();
            }

            xmlReader.MoveToContent();
            xmlReader.ReadEndElement();
        }

        /// <summary>
        /// Parses a gml:multiPoint element.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:MultiPoint element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed points.  The points X,Y values will be
        /// flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// If the "MultiPoint" element contains no srsDimension attribute, we use the parent geometry's declared
        /// dimension to parse the points.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// A <see cref="MultiPoint"/> containing a list of all of this multiPoint's dPoints.
        /// </returns>
        public static MultiPoint ParseMultiPoint(XmlReader xmlReader, CoordSys csys, int parentDimension, WfsNamespaces wfsNamespaces)
        {
            var dPointList = new ArrayList();

            xmlReader.MoveToContent();
            ParseMultiPoint(xmlReader, dPointList, csys, parentDimension, wfsNamespaces);

            MultiPoint result = null;

            // An empty MultiPoint gives null rather than a geometry with no points, since no empty
            // geometry object is built.
            if (dPointList.Count != 0)
            {
                var dPointArr = new DPoint[dPointList.Count];
                dPointList.CopyTo(dPointArr);
                result = new MultiPoint(csys, dPointArr);
            }

            return result;
        }

        /// <summary>
        /// Parses a "LineStringSegment" element as an array of dPoints.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:lineStringSegment element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed points.  The points X,Y values will be
        /// flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// If the "LineStringSegment" element contains no srsDimension attribute, we use the parent geometry's declared
        /// dimension to parse the points.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// The parsed lineStringSegment as a <see cref="LineString"/> of DPoints.
        /// </returns>
        public static LineString ParseLineStringSegment(
            XmlReader xmlReader,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            xmlReader.MoveToContent();

            int dim = ParseSrsDimension(xmlReader, parentDimension);

            // A LineStringSegment uses the same coordinate reading as a LineString, but the caller
            // receives a LineString segment rather than a whole Curve.
            DPoint[] points = ParseCoordinatesTypeContainer(xmlReader, 2, int.MaxValue, csys, dim, wfsNamespaces);

            if (points != null)
            {
                return new LineString(csys, points);
            }

            return null;
        }

        /// <summary>
        /// Adds the segments of one gml:Curve to lineStringsList. A reader not positioned on a
        /// Curve has that element skipped and nothing added. On return the reader is past the
        /// Curve's end tag.
        /// </summary>
        private static void ParseCurve(
            XmlReader xmlReader,
            IList lineStringsList,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            if (lineStringsList == null)
            {
                throw new ArgumentNullException("lineStringsList");
            }

            xmlReader.MoveToContent();

            if (!xmlReader.IsStartElement("Curve", wfsNamespaces.GmlUri))
            {
                xmlReader.Skip();
                return;
            }
            xmlReader.ReadStartElement("Curve", wfsNamespaces.GmlUri);
            xmlReader.MoveToContent();

            // depth is captured after the Curve start tag has been consumed, so it is the depth of
            // the segments element; the loop below runs while the reader is inside segments.
            int depth = xmlReader.Depth;

            // As with MultiPoint, srsDimension is looked up on the first child of Curve, since the
            // Curve start tag has already been read.
            int dim = ParseSrsDimension(xmlReader, parentDimension);
            if (xmlReader.IsStartElement("segments", wfsNamespaces.GmlUri))
            {
                xmlReader.ReadStartElement("segments", wfsNamespaces.GmlUri);
                xmlReader.MoveToContent();
                while (xmlReader.Depth > depth)
                {
                    // Constraint: lines in MultiLineString, members of type "gml:LineStringSegmentArrayProperty" or curveProperty.
                    LineString ls = ParseLineStringSegment(xmlReader, csys, dim, wfsNamespaces);
                    // Segments that held no points are left out, so the list never contains null
                    // entries.
                    if (ls != null)
                    {
                        lineStringsList.Add(ls);
                    }
                    xmlReader.MoveToContent();
                }
                // Two end tags are read in a row: first the end of segments, then the end of
                // Curve.
                xmlReader.MoveToContent();
                xmlReader.ReadEndElement();
                xmlReader.MoveToContent();
                xmlReader.ReadEndElement();
            }
            else
            {
                // Constraint: Curve holds segments
                xmlReader.Skip();
            }
        }

        /// <summary>
        /// Parses a gml:curve element.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:curve element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed points.  The points X,Y values will be
        /// flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// If the "Curve" element contains no srsDimension attribute, we use the parent geometry's declared
        /// dimension to parse the points contained in it.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        public static Curve ParseCurve(XmlReader xmlReader, CoordSys csys, int parentDimension, WfsNamespaces wfsNamespaces)
        {
            // Segments from every LineStringSegment are joined into one Curve in document order.
            Curve multiCurve = null;
            var segmentList = new ArrayList();

            // Position in markup before reading any start or end tags.
            xmlReader.MoveToContent();

            ParseCurve(xmlReader, segmentList, csys, parentDimension, wfsNamespaces);

            // A Curve with no usable segments gives null.
            if (segmentList.Count != 0)
            {
                var segmentArr = new CurveSegment[segmentList.Count];
                segmentList.CopyTo(segmentArr);
                multiCurve = new Curve(csys, segmentArr);
            }

            return multiCurve;
        }

        /// <summary>
        /// Adds one Curve or LineString to curveList and skips any other element. The reader is
        /// always moved forward, because the MultiCurve loops that call this depend on that to end.
        /// </summary>
        public static void ProcessCurveType(
            XmlReader xmlReader,
            IList curveList,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            Curve curve = null;

            if (xmlReader.IsStartElement("Curve", wfsNamespaces.GmlUri))
            {
                curve = ParseCurve(xmlReader, csys, parentDimension, wfsNamespaces);
            }
            else if (xmlReader.IsStartElement("LineString", wfsNamespaces.GmlUri))
            {
                curve = ParseLineString(xmlReader, csys, parentDimension, wfsNamespaces);
            }
            else
            {
                xmlReader.Skip();
            }

            // Null results, from empty geometries, are not added, so the later array copies never
            // hold nulls.
            if (curve != null)
            {
                curveList.Add(curve);
            }

            xmlReader.MoveToContent();
        }

        /// <summary>
        /// Parses a gml:multiCurve element.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:multiCurve element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed multiCurve.  The geometry X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// Used when "multiCurve" element contains no srsDimension for itself.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        private static void ParseMultiCurve(
            XmlReader xmlReader,
            IList curveList,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            if (curveList == null)
            {
                throw new ArgumentNullException("curveList");
            }

            xmlReader.MoveToContent();
            if (!xmlReader.IsStartElement("MultiCurve", wfsNamespaces.GmlUri))
            {
                xmlReader.Skip();
                return;
            }
            // depth is taken before the MultiCurve start tag is consumed, so the outer loop ends
            // at the MultiCurve end tag.
            int depth = xmlReader.Depth;
            xmlReader.ReadStartElement("MultiCurve", wfsNamespaces.GmlUri);
            xmlReader.MoveToContent();
            int dim = ParseSrsDimension(xmlReader, parentDimension);

            //Note: curveMembers must always contain curveMember. In the WFS.grammar (line 538-547),
            //          curveProperty must be child of curveMembers and curveProperty must always have a child. 
            while (xmlReader.Depth > depth)
            {
                if (xmlReader.IsStartElement("curveMembers", wfsNamespaces.GmlUri))
                {
                    // curveMembers may hold several curves in a row; the loop ends when the reader
                    // returns to the curveMembers depth, where its end tag sits.
                    int loopDepth = xmlReader.Depth;
                    xmlReader.ReadStartElement("curveMembers", wfsNamespaces.GmlUri);
                    xmlReader.MoveToContent();
                    while (xmlReader.Depth > loopDepth)
                    {
                        ProcessCurveType(xmlReader, curveList, csys, dim, wfsNamespaces);
                    }
                }
                else if (xmlReader.IsStartElement("curveMember", wfsNamespaces.GmlUri))
                {
                    // Note: Current WFS Grammar does not support curveMember in multicurve, but does support in multisurface.
                    xmlReader.ReadStartElement("curveMember", wfsNamespaces.GmlUri);
                    xmlReader.MoveToContent();
                    ProcessCurveType(xmlReader, curveList, csys, dim, wfsNamespaces);
                    // This ReadEndElement closes curveMember, which wraps exactly one curve.
                    xmlReader.ReadEndElement();
                    xmlReader.MoveToContent();
                }
                else
                {
                    // Unknown children of MultiCurve are skipped as a whole so that the outer
                    // depth loop can move forward.
                    xmlReader.Skip();
                    xmlReader.MoveToContent();
                }
            }
            xmlReader.MoveToContent();
            xmlReader.ReadEndElement();
        }

        /// <summary>
        /// Parses a gml:multiCurve element.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:multiCurve element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed multiCurve.  The geometry X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// Used when "multiCurve" element contains no srsDimension for itself.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// The parsed multiCurve as an object of type <see cref="MultiCurve"/>.
        /// </returns>
        public static MultiCurve ParseMultiCurve(XmlReader xmlReader, CoordSys csys, int parentDimension, WfsNamespaces wfsNamespaces)
        {
            MultiCurve multiCurve = null;
            var lineStringList = new ArrayList();

            ParseMultiCurve(xmlReader, lineStringList, csys, parentDimension, wfsNamespaces);

            if (lineStringList.Count != 0)
            {
                var lineArr = new Curve[lineStringList.Count];
                lineStringList.CopyTo(lineArr);
                // The MultiCurve is constructed from the parsed curves, and the curves are
                // disposed straight afterwards, so the MultiCurve must not rely on those instances
                // staying alive.
                multiCurve = new MultiCurve(csys, lineArr);
                // Disposal runs from the last curve to the first; the same pattern is used for
                // every temporary array in this class.
                for (var i = lineArr.Length - 1; i >= 0; i--)
                {
                    lineArr[i].Dispose();
                }
            }

            return multiCurve;
        }

        /// <summary>
        /// Parses a gml:multiLineString element.  As MultiLineString has been deprecated in GML 3.2, this is
        /// redundant but retained for consistency.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:multiLineString element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed multiLineString.  The points X,Y values will be
        /// flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// Used when this "multiLineString" element contains no srsDimension for itself.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        private static void ParseMultiLineString(
            XmlReader xmlReader,
            IList curveList,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            if (curveList == null)
            {
                throw new ArgumentNullException("curveList");
            }

            xmlReader.MoveToContent();

            // depth is taken before the start tag is consumed, so the loop ends at the
            // MultiLineString end tag.
            int depth = xmlReader.Depth;

            if (!xmlReader.IsStartElement("MultiLineString", wfsNamespaces.GmlUri))
            {
                xmlReader.Skip();
                return;
            }

            xmlReader.ReadStartElement("MultiLineString", wfsNamespaces.GmlUri);
            xmlReader.MoveToContent();

            int dim = ParseSrsDimension(xmlReader, parentDimension);

            bool contentRead = false;

            while (xmlReader.Depth > depth)
            {
                // IsEmptyElement is read before the member's start tag is consumed, because an
                // empty element such as <lineStringMember/> has no end tag to read afterwards.
                bool isEmpty = xmlReader.IsEmptyElement;

                // Children that are not lineStringMember are skipped without setting contentRead.
                if (!xmlReader.IsStartElement("lineStringMember", wfsNamespaces.GmlUri))
                {
                    xmlReader.Skip();
                    xmlReader.MoveToContent();
                    continue;
                }

                xmlReader.ReadStartElement("lineStringMember", wfsNamespaces.GmlUri);
                xmlReader.MoveToContent();

                Curve ls = ParseLineString(xmlReader, csys, dim, wfsNamespaces);

                if (ls != null)
                {
                    curveList.Add(ls);
                }

                // The end tag of lineStringMember is read only when the member was not written as
                // an empty element.
                if (!isEmpty)
                {
                    xmlReader.MoveToContent();
                    xmlReader.ReadEndElement();
                }

                xmlReader.MoveToContent();
                contentRead = true;
            }
            xmlReader.MoveToContent();

            // There's currently no way to represent an "empty geometry" object, so we just ignore
            // an empty, but present MultiLineString.
            if (contentRead)
            {
                xmlReader.ReadEndElement();
            }
        }

        /// <summary>
        /// Parses a gml:multiLineString element.  As MultiLineString has been deprecated in GML 3.2, this is
        /// redundant but retained for consistency.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:multiLineString element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed multiLineString.  The points X,Y values will be
        /// flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// Used when this "multiLineString" element contains no srsDimension for itself.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// The parsed multiLineString as an object of type <see cref="MultiCurve"/>.
        /// </returns>
        public static MultiCurve ParseMultiLineString(XmlReader xmlReader, CoordSys csys, int parentDimension, WfsNamespaces wfsNamespaces)
        {
            MultiCurve multiCurve = null;
            var lineStringList = new ArrayList();

            ParseMultiLineString(xmlReader, lineStringList, csys, parentDimension, wfsNamespaces);

            if (lineStringList.Count != 0)
            {
                var lineArr = new Curve[lineStringList.Count];
                lineStringList.CopyTo(lineArr);
                // The curves are disposed after the MultiCurve has been built from them, following
                // the same ownership pattern as ParseMultiCurve.
                multiCurve = new MultiCurve(csys, lineArr);
                for (var i = lineArr.Length - 1; i >= 0; i--)
                {
                    lineArr[i].Dispose();
                }
            }

            return multiCurve;
        }

        /// <summary>
        /// Parses a gml linearRing element, which is equivalent to LineString, as defined by LinearRingType.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:linearRing element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed linearRing.  The linearRing X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// Used when this "multiPoint" element contains no srsDimension for itself.
        /// </param>
        /// <param name="isInterior">
        /// The linear ring is an interior ring.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>The linear ring as a <see cref="Ring"/> object.</returns>
        public static Ring ParseLinearRing(
            XmlReader xmlReader,
            CoordSys csys,
            int parentDimension,
            bool isInterior,
            WfsNamespaces wfsNamespaces
        )
        {
            int dim = ParseSrsDimension(xmlReader, parentDimension);
            // A minimum of 4 points is passed for a closed ring, with the first point repeated as
            // the last, but the count is not enforced here.
            DPoint[] points = ParseCoordinatesTypeContainer(xmlReader, 4, int.MaxValue, csys, dim, wfsNamespaces);

            if (points != null)
            {
                // isInterior is passed to the Ring, so holes stay marked as holes once the polygon
                // is assembled.
                return new Ring(csys, CurveSegmentType.Linear, points, isInterior);
            }

            return null;
        }

        /// <summary>
        /// Parses a SurfaceBoundary element.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:ring element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed ring.  The ring X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// Used when this "ring" element contains no srsDimension for itself.
        /// </param>
        /// <param name="isInterior">
        /// Is the ring an interior ring?
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>The ring as a <see cref="Ring"/> object.</returns>
        public static Ring ParseRing(
            XmlReader xmlReader,
            CoordSys csys,
            int parentDimension,
            bool isInterior,
            WfsNamespaces wfsNamespaces
        )
        {
            xmlReader.MoveToContent();

            xmlReader.ReadStartElement("Ring", wfsNamespaces.GmlUri);
            xmlReader.MoveToContent();

            var curveList = new ArrayList();
            // The loop test compares only the local name, so a curveMember from any namespace
            // starts another pass; the ReadStartElement below then checks the GML namespace.
            while (xmlReader.LocalName.Equals("curveMember"))
            {
                // The empty-element flag must be read before ReadStartElement, because an empty
                // curveMember has no end tag.
                bool isEmpty = xmlReader.IsEmptyElement;

                xmlReader.ReadStartElement("curveMember", wfsNamespaces.GmlUri);
                xmlReader.MoveToContent();

                // { could also contain "OrientableCurve" but this element is deprecated in WFS 1.1.
                if (xmlReader.IsStartElement("Curve", wfsNamespaces.GmlUri))
                {
                    // The Ring's own srsDimension is never read, so its curves use the parent's
                    // dimension.
                    ParseCurve(xmlReader, curveList, csys, parentDimension, wfsNamespaces);
                }

                if (!isEmpty)
                {
                    xmlReader.MoveToContent();
                    xmlReader.ReadEndElement();
                }

                xmlReader.MoveToContent();
            }

            xmlReader.MoveToContent();
            xmlReader.ReadEndElement();

            Ring ring = null;
            if (curveList.Count != 0)
            {
                var segmentArr = new CurveSegment[curveList.Count];
                curveList.CopyTo(segmentArr);
                // All segments of every curveMember are joined into a single Ring, in document
                // order.
                ring = new Ring(csys, segmentArr, isInterior);
                for (var i = segmentArr.Length - 1; i >= 0; i--)
                {
                    segmentArr[i].Dispose();
                }
            }

            return ring;
        }

        /// <summary>
        /// Flattens a CompositeCurve, including nested ones, into a single list of segments in
        /// document order. The reader must be on the CompositeCurve start tag, and it finishes past
        /// the end tag.
        /// </summary>
        public static void ParseCompositeCurve(
            XmlReader xmlReader,
            IList segmentList,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            xmlReader.MoveToContent();

            xmlReader.ReadStartElement("CompositeCurve", wfsNamespaces.GmlUri);
            xmlReader.MoveToContent();

            int dim = ParseSrsDimension(xmlReader, parentDimension);

            while (xmlReader.LocalName.Equals("curveMember"))
            {
                bool isEmpty = xmlReader.IsEmptyElement;

                xmlReader.ReadStartElement("curveMember", wfsNamespaces.GmlUri);
                xmlReader.MoveToContent();

                if (xmlReader.IsStartElement("Curve", wfsNamespaces.GmlUri))
                {
                    ParseCurve(xmlReader, segmentList, csys, dim, wfsNamespaces);
                }
                else if (xmlReader.IsStartElement("LineString", wfsNamespaces.GmlUri))
                {
                    // A LineString inside a CompositeCurve is read as a segment rather than as a
                    // Curve, so that it sits in the same list as the segments from Curve members.
                    LineString ls = ParseLineStringSegment(xmlReader, csys, dim, wfsNamespaces);
                    if (ls != null)
                    {
                        segmentList.Add(ls);
                    }
                }
                else if (xmlReader.IsStartElement("CompositeCurve", wfsNamespaces.GmlUri))
                {
                    // Recursive call for CompositeCurve.
                    ParseCompositeCurve(xmlReader, segmentList, csys, dim, wfsNamespaces);
                }

                if (!isEmpty)
                {
                    xmlReader.MoveToContent();
                    xmlReader.ReadEndElement();
                }

                xmlReader.MoveToContent();
            }

            xmlReader.MoveToContent();
            xmlReader.ReadEndElement();
        }

        public static MultiCurve ParseCompositeCurve(XmlReader xmlReader, CoordSys csys, int parentDimension, WfsNamespaces wfsNamespaces)
        {
            xmlReader.MoveToContent();

            var segmentList = new ArrayList();
            ParseCompositeCurve(xmlReader, segmentList, csys, parentDimension, wfsNamespaces);

            MultiCurve multiCurve = null;

            if (segmentList.Count != 0)
            {
                var curveArr = new Curve[segmentList.Count];
                // Each segment is wrapped in a Curve of its own, so the result holds one curve per
                // segment rather than one joined curve.
                for (int i = 0; i < segmentList.Count; i++)
                {
                    var segment = new CurveSegment[1];
                    segmentList.CopyTo(i, segment, 0, 1);
                    curveArr[i] = new Curve(csys, segment);
                    // The segment can be disposed once the Curve has been constructed from it.
                    segment[0].Dispose();
                }

                multiCurve = new MultiCurve(csys, curveArr);
                for (var i = curveArr.Length - 1; i >= 0; i--)
                {
                    curveArr[i].Dispose();
                }
            }

            return multiCurve;
        }

        /// <summary>
        /// Parses a gml:polygon element.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:polygon element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed polygon.  The polygon X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// If the "polygon" element contains no srsDimension attribute, we use the parent geometry's declared
        /// dimension to parse the geometry.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        private static void ParsePolygon(
            XmlReader xmlReader,
            IList ringList,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            if (ringList == null)
            {
                throw new ArgumentNullException("ringList");
            }

            xmlReader.MoveToContent();
            int depth = xmlReader.Depth;
            // The empty-element flag is read before the start tag is consumed, because <Polygon/>
            // has no end tag to read.
            bool isEmpty = xmlReader.IsEmptyElement;

            if (!xmlReader.IsStartElement("Polygon", wfsNamespaces.GmlUri))
            {
                xmlReader.Skip();
            }
            xmlReader.ReadStartElement("Polygon", wfsNamespaces.GmlUri);
            xmlReader.MoveToContent();

            int dim = ParseSrsDimension(xmlReader, parentDimension);
            while (xmlReader.Depth > depth)
            {
                // Only an interior element marks a hole; exterior, and any other wrapper, produces
                // an outer ring.
                bool isInterior = xmlReader.IsStartElement("interior", wfsNamespaces.GmlUri);

                // The boundary wrapper's start tag is read without checking its name, and its end
                // tag is read after the ring.
                xmlReader.ReadStartElement();
                xmlReader.MoveToContent();

                if (!xmlReader.IsStartElement("LinearRing", wfsNamespaces.GmlUri) && !xmlReader.IsStartElement("Ring", wfsNamespaces.GmlUri))
                {
                    xmlReader.Skip();
                }

                // Whatever is not a LinearRing is handed to ParseRing, which expects a gml:Ring.
                Ring r = xmlReader.IsStartElement("LinearRing", wfsNamespaces.GmlUri)
                             ? ParseLinearRing(xmlReader, csys, dim, isInterior, wfsNamespaces)
                             : ParseRing(xmlReader, csys, dim, isInterior, wfsNamespaces);
                if (r != null)
                {
                    // Rings from every Polygon go into the same flat list, so a MultiPolygon built
                    // later does not keep track of which outer ring each hole belongs to.
                    ringList.Add(r);
                }

                xmlReader.MoveToContent();
                xmlReader.ReadEndElement();
                xmlReader.MoveToContent();
            }

            if (!isEmpty)
            {
                xmlReader.MoveToContent();
                xmlReader.ReadEndElement();
            }
        }

        /// <summary>
        /// Parses a gml:polygon element.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:polygon element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed polygon.  The polygon X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// If the "polygon" element contains no srsDimension attribute, we use the parent geometry's declared
        /// dimension to parse the geometry.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// A <see cref="MultiPolygon"/> containing one MapObject contained within the polygon element being
        /// parsed.
        /// </returns>
        public static MultiPolygon ParsePolygon(XmlReader xmlReader, CoordSys csys, int parentDimension, WfsNamespaces wfsNamespaces)
        {
            var ringList = new ArrayList();
            MultiPolygon result = null;

            ParsePolygon(xmlReader, ringList, csys, parentDimension, wfsNamespaces);

            if (ringList.Count != 0)
            {
                var ringArr = new Ring[ringList.Count];
                ringList.CopyTo(ringArr);
                // One MultiPolygon holds every ring, exterior and interior, of this polygon.
                result = new MultiPolygon(csys, ringArr);
                for (var i = ringArr.Length - 1; i >= 0; i--)
                {
                    ringArr[i].Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Parses a gml:surfaceMember element by calling ParseGeometry (if surfaceMember > surface), or
        /// calling ParseSurface (if surfaceMember > surface list)
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:surfaceMember element.
        /// </param>
        /// <param name="ringList">
        /// <see cref="IList"/> that will be built up as each of the MultiSurface or Surface's surfaceMember or PolygonPatch
        /// elements are parsed using this method.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed polygon.  The polygon X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// If the "surfaceMember" element contains no srsDimension attribute, we use the parent geometry's declared
        /// dimension to parse the geometry.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        private static void ParseSurfaceMember(
            XmlReader xmlReader,
            IList ringList,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            // Only Polygon and Surface members are parsed; any other element is not consumed here.
            if (xmlReader.IsStartElement("Polygon", wfsNamespaces.GmlUri))
            {
                ParsePolygon(xmlReader, ringList, csys, parentDimension, wfsNamespaces);
            }
            else if (xmlReader.IsStartElement("Surface", wfsNamespaces.GmlUri))
            {
                ParseSurface(xmlReader, ringList, csys, parentDimension, wfsNamespaces);
            }

            xmlReader.MoveToContent();
        }

        /// <summary>
        /// Parses a gml:multiSurface element.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:MultiSurface element.
        /// </param>
        /// <param name="ringList">
        /// This parameter will be built up inside this function as the various geometries in the multigeometry
        /// are parsed.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed multiSurface.  The multiSurface X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// If the "multiSurface" element contains no srsDimension attribute, we use the parent geometry's declared
        /// dimension to parse the geometry.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        private static void ParseMultiSurface(
            XmlReader xmlReader,
            IList ringList,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            if (ringList == null)
            {
                throw new ArgumentNullException("ringList");
            }

            xmlReader.MoveToContent(); // position the reader onto the <Multigeometry> element
            if (!xmlReader.IsStartElement("MultiSurface", wfsNamespaces.GmlUri))
            {
                xmlReader.Skip();
            }
            xmlReader.ReadStartElement("MultiSurface", wfsNamespaces.GmlUri);
            xmlReader.MoveToContent();

            int dim = ParseSrsDimension(xmlReader, parentDimension);
            if (xmlReader.IsStartElement("surfaceMember", wfsNamespaces.GmlUri))
            {
                // Several surfaceMember elements in a row are each unwrapped, and the rings from
                // all of them go into the same list.
                while (xmlReader.IsStartElement("surfaceMember", wfsNamespaces.GmlUri))
                {
                    // depth is taken on surfaceMember itself, so the inner loop keeps parsing
                    // members until the reader reaches the surfaceMember end tag.
                    int depth = xmlReader.Depth;
                    xmlReader.ReadStartElement("surfaceMember", wfsNamespaces.GmlUri);
                    xmlReader.MoveToContent();
                    while (xmlReader.Depth > depth)
                    {
                        ParseSurfaceMember(xmlReader, ringList, csys, dim, wfsNamespaces);
                    }
                    xmlReader.ReadEndElement();
                    xmlReader.MoveToContent();
                }
            }
            else if (xmlReader.IsStartElement("surfaceMembers", wfsNamespaces.GmlUri))
            {
                // surfaceMembers, the plural array form, may hold several surfaces directly; its
                // depth ends the loop.
                int depth = xmlReader.Depth;
                xmlReader.ReadStartElement("surfaceMembers", wfsNamespaces.GmlUri);
                xmlReader.MoveToContent();
                while (xmlReader.Depth > depth)
                {
                    ParseSurfaceMember(xmlReader, ringList, csys, dim, wfsNamespaces);
                }
                xmlReader.ReadEndElement();
                xmlReader.MoveToContent();
            }
            xmlReader.MoveToContent();
            xmlReader.ReadEndElement();
        }

        /// <summary>
        /// Parses a gml multiSurface element.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:MultiSurface element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed MultiSurface.  The multiSurface X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// If the "multiSurface" element contains no srsDimension attribute, we use the parent geometry's declared
        /// dimension to parse the geometry.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// A <see cref="MultiPolygon"/> containing all MapObjects in the gml:multiSurface element.
        /// </returns>
        public static MultiPolygon ParseMultiSurface(XmlReader xmlReader, CoordSys csys, int parentDimension, WfsNamespaces wfsNamespaces)
        {
            var ringList = new ArrayList();

            ParseMultiSurface(xmlReader, ringList, csys, parentDimension, wfsNamespaces);

            MultiPolygon surfaces = null;

            if (ringList.Count != 0)
            {
                var ringArr = new Ring[ringList.Count];
                ringList.CopyTo(ringArr);
                // Every member's rings are merged into one MultiPolygon, so the member boundaries
                // are not kept.
                surfaces = new MultiPolygon(csys, ringArr);
                for (var i = ringArr.Length - 1; i >= 0; i--)
                {
                    ringArr[i].Dispose();
                }
            }

            return surfaces;
        }

        /// <summary>
        /// Parses a gml:multiPolygon element.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:MultiPolygon element.
        /// </param>
        /// <param name="ringList">
        /// The <see cref="IList"/> that will be built up as MultiPolygon > Polygon > Ring
        /// are found.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed MultiPolygon.  The MultiPolygon X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// If the "MultiPolygon" element contains no srsDimension attribute, we use the parent geometry's declared
        /// dimension to parse the geometry.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        private static void ParseMultiPolygon(
            XmlReader xmlReader,
            IList ringList,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            if (ringList == null)
            {
                throw new ArgumentNullException("ringList");
            }

            xmlReader.MoveToContent(); // position the reader onto the <Multigeometry> element
            int depth = xmlReader.Depth;
            if (!xmlReader.IsStartElement("MultiPolygon", wfsNamespaces.GmlUri))
            {
                xmlReader.Skip();
            }
            xmlReader.ReadStartElement("MultiPolygon", wfsNamespaces.GmlUri);
            xmlReader.MoveToContent();

            int dim = ParseSrsDimension(xmlReader, parentDimension);

            while (xmlReader.Depth > depth)
            {
                // The empty-element flag is read before the member's start tag is consumed.
                bool isEmpty = xmlReader.IsEmptyElement;

                // Children that are not polygonMember are skipped as a whole.
                if (xmlReader.IsStartElement("polygonMember", wfsNamespaces.GmlUri))
                {
                    xmlReader.ReadStartElement("polygonMember", wfsNamespaces.GmlUri);
                    xmlReader.MoveToContent();
                    ParsePolygon(xmlReader, ringList, csys, dim, wfsNamespaces);

                    if (!isEmpty)
                    {
                        xmlReader.MoveToContent();
                        xmlReader.ReadEndElement();
                    }
                }
                else
                {
                    xmlReader.Skip();
                }

                xmlReader.MoveToContent();
            }
            xmlReader.MoveToContent();
            xmlReader.ReadEndElement();
        }

        /// <summary>
        /// Parses a gml:multiPolygon element.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:MultiPolygon element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed MultiPolygon.  The MultiPolygon X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// If the "MultiPolygon" element contains no srsDimension attribute, we use the parent geometry's declared
        /// dimension to parse the geometry.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// The parsed MultiPolygon as an array of type <see cref="MultiPolygon"/>.
        /// </returns>
        public static MultiPolygon ParseMultiPolygon(XmlReader xmlReader, CoordSys csys, int parentDimension, WfsNamespaces wfsNamespaces)
        {
            var ringList = new ArrayList();

            ParseMultiPolygon(xmlReader, ringList, csys, parentDimension, wfsNamespaces);

            MultiPolygon surface = null;

            if (ringList.Count != 0)
            {
                var ringArr = new Ring[ringList.Count];
                ringList.CopyTo(ringArr);
                // The rings from all polygon members are merged into one MultiPolygon.
                surface = new MultiPolygon(csys, ringArr);
                for (var i = ringArr.Length - 1; i >= 0; i--)
                {
                    ringArr[i].Dispose();
                }
            }

            return surface;
        }

        /// <summary>
        /// Method for parsing gml:surface to a multipolygon object.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:surface element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed surface.  The surface X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// If the "surface" element contains no srsDimension attribute, we use the parent geometry's declared
        /// dimension to parse the geometry.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// The parsed surface as an object of type <see cref="MultiPolygon"/>.
        /// </returns>
        public static MultiPolygon ParseSurface(XmlReader xmlReader, CoordSys csys, int parentDimension, WfsNamespaces wfsNamespaces)
        {
            var ringList = new ArrayList();

            ParseSurface(xmlReader, ringList, csys, parentDimension, wfsNamespaces);

            MultiPolygon surface = null;

            if (ringList.Count != 0)
            {
                var ringArr = new Ring[ringList.Count];
                ringList.CopyTo(ringArr);
                surface = new MultiPolygon(csys, ringArr);
                for (var i = ringArr.Length - 1; i >= 0; i--)
                {
                    ringArr[i].Dispose();
                }
            }

            return surface;
        }

        /// <summary>
        /// Method for parsing gml:surface which the polygon is a part of.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:surface element.
        /// </param>
        /// <param name="ringList">
        /// The <see cref="IList"/> that will be built up as Surface > Polygon > Ring
        /// are found.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed surface.  The surface X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// If the "surface" element contains no srsDimension attribute, we use the parent geometry's declared
        /// dimension to parse the geometry.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        [SuppressMessage(
            "Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity",
            Justification = "Reviewed. Suppression is OK here.")]
        private static void ParseSurface(
            XmlReader xmlReader,
            IList ringList,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            if (ringList == null)
            {
                throw new ArgumentNullException("ringList");
            }

            xmlReader.MoveToContent();
            if (!xmlReader.IsStartElement("Surface", wfsNamespaces.GmlUri))
            {
                xmlReader.Skip();
            }

            xmlReader.ReadStartElement("Surface", wfsNamespaces.GmlUri);
            xmlReader.MoveToContent();

            int dim = ParseSrsDimension(xmlReader, parentDimension);

            if (xmlReader.IsStartElement("patches", wfsNamespaces.GmlUri))
            {
                xmlReader.ReadStartElement("patches", wfsNamespaces.GmlUri);
                xmlReader.MoveToContent();
                // Each PolygonPatch is read until the reader returns to the patch's depth; its
                // boundary elements are handled in the same way as those of a Polygon.
                while (xmlReader.IsStartElement("PolygonPatch", wfsNamespaces.GmlUri))
                {
                    int depth = xmlReader.Depth;

                    xmlReader.ReadStartElement("PolygonPatch", wfsNamespaces.GmlUri);
                    xmlReader.MoveToContent();
                    while (xmlReader.Depth > depth)
                    {
                        // Inside a patch, only interior marks a hole; other boundary wrappers
                        // produce outer rings.
                        bool isInterior = xmlReader.IsStartElement("interior", wfsNamespaces.GmlUri);
                        xmlReader.ReadStartElement();
                        xmlReader.MoveToContent();

                        if (!xmlReader.IsStartElement("LinearRing", wfsNamespaces.GmlUri) && !xmlReader.IsStartElement("Ring", wfsNamespaces.GmlUri))
                        {
                            xmlReader.Skip();
                        }

                        Ring r = xmlReader.IsStartElement("LinearRing", wfsNamespaces.GmlUri)
                                     ? ParseLinearRing(xmlReader, csys, dim, isInterior, wfsNamespaces)
                                     : ParseRing(xmlReader, csys, dim, isInterior, wfsNamespaces);
                        if (r != null)
                        {
                            ringList.Add(r);
                        }

                        xmlReader.MoveToContent();
                        xmlReader.ReadEndElement();
                        xmlReader.MoveToContent();
                        xmlReader.MoveToContent();
                    }
                    // This closes PolygonPatch; the outer loop carries on while the next sibling
                    // is also a PolygonPatch.
                    xmlReader.ReadEndElement();
                    xmlReader.MoveToContent();
                }
                xmlReader.MoveToContent();
                // This closes the patches element.
                xmlReader.ReadEndElement();
            }

            // This closes Surface. A Surface with no patches child reaches this line directly.
            xmlReader.ReadEndElement();
        }

        /// <summary>
        /// Parses a gml:multiGeometry element.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:MultiGeometry element.
        /// </param>
        /// <param name="dPointList">
        /// This parameter will be built up inside this function as the various geometries in the multigeometry
        /// are parsed.
        /// </param>
        /// <param name="curveList">
        /// This parameter will be built up inside this function as the various geometries in the multigeometry
        /// are parsed.
        /// </param>
        /// <param name="ringList">
        /// This parameter will be built up inside this function as the various geometries in the multigeometry
        /// are parsed.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed multigeometry.  The multigeometry X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// If the "multigeometry" element contains no srsDimension attribute, we use the parent geometry's declared
        /// dimension to transform each geometry.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        private static void ParseMultiGeometry(
            XmlReader xmlReader,
            IList dPointList,
            IList curveList,
            IList ringList,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            if (dPointList == null)
            {
                throw new ArgumentNullException("dPointList");
            }

            if (curveList == null)
            {
                throw new ArgumentNullException("curveList");
            }

            if (ringList == null)
            {
                throw new ArgumentNullException("ringList");
            }

            xmlReader.MoveToContent(); // position the reader onto the <Multigeometry> element
            xmlReader.ReadStartElement(xmlReader.LocalName == "GeometryCollection" ? "GeometryCollection" : "MultiGeometry", wfsNamespaces.GmlUri);
            xmlReader.MoveToContent();

            int dim = ParseSrsDimension(xmlReader, parentDimension);

            // Only geometryMember children are processed; the loop stops at the first sibling with
            // any other name.
            while (xmlReader.IsStartElement("geometryMember", wfsNamespaces.GmlUri))
            {
                // The empty-element flag is read before the start tag is consumed, because
                // <geometryMember/> has no end tag.
                bool isEmpty = xmlReader.IsEmptyElement;
                xmlReader.ReadStartElement("geometryMember", wfsNamespaces.GmlUri);
                xmlReader.MoveToContent();
                // The switch matches on the local name only, so the namespace of each member
                // geometry is not checked.
                string name = xmlReader.LocalName;
                switch (name)
                {
                    case "Point":
                        // Constraint: Point contains coordinates
                        dPointList.Add(ParsePointTypeAsDPoint(xmlReader, csys, dim, wfsNamespaces));
                        // Points, curves and rings are collected into three separate lists, so the
                        // member order across different kinds is not kept.
                        break;
                    case "MultiPoint":
                        ParseMultiPoint(xmlReader, dPointList, csys, dim, wfsNamespaces);
                        break;
                    case "LineString":
                    {
                        Curve ls = ParseLineString(xmlReader, csys, dim, wfsNamespaces);
                        if (ls != null)
                        {
                            curveList.Add(ls);
                        }
                        break;
                    }
                    case "MultiLineString":
                        ParseMultiLineString(xmlReader, curveList, csys, dim, wfsNamespaces);
                        break;
                    case "Curve":
                    {
                        Curve curve = ParseCurve(xmlReader, csys, dim, wfsNamespaces);
                        if (curve != null)
                        {
                            curveList.Add(curve);
                        }

                        break;
                    }
                    case "MultiCurve":
                        ParseMultiCurve(xmlReader, curveList, csys, dim, wfsNamespaces);
                        break;
                    case "Polygon":
                        ParsePolygon(xmlReader, ringList, csys, dim, wfsNamespaces);
                        break;
                    case "MultiSurface":
                        ParseMultiSurface(xmlReader, ringList, csys, dim, wfsNamespaces);
                        break;
                    case "MultiPolygon":
                        ParseMultiPolygon(xmlReader, ringList, csys, dim, wfsNamespaces);
                        break;
                    case "Surface":
                        ParseSurface(xmlReader, ringList, csys, dim, wfsNamespaces);
                        break;
                    case "GeometryCollection":
                        // A nested GeometryCollection adds to the same three lists, so its
                        // contents are flattened into this collection.
                        ParseMultiGeometry(xmlReader, dPointList, curveList, ringList, csys, dim, wfsNamespaces);
                        break;
                    default:
                        // According to the XML schema, FISs are free to extend GeometryCollection with new geometry types
                        // so if we encounter an unexpected one we skip it and move on.
                        xmlReader.Skip();
                        break;
                }
                if (!isEmpty)
                {
                    xmlReader.MoveToContent();
                    xmlReader.ReadEndElement();
                }
            }

            xmlReader.MoveToContent();
            xmlReader.ReadEndElement();
        }

        /// <summary>
        /// Parses a gml:multiGeometry element.
        /// </summary>
        /// <param name="xmlReader">
        /// An <see cref="XmlReader"/> positioned on a gml:MultiGeometry element.
        /// </param>
        /// <param name="csys">
        /// A <see cref="CoordSys"/> to use as the parent of the parsed multigeometry.  The multigeometry X & Y
        /// values will be flipped if this csys.Flip is true.
        /// </param>
        /// <param name="parentDimension">
        /// If the "multigeometry" element contains no srsDimension attribute, we use the parent geometry's declared
        /// dimension to transform each geometry.
        /// </param>
        /// <param name="wfsNamespaces">
        /// A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.
        /// </param>
        /// <returns>
        /// The parsed multiGeometry as a <see cref="FeatureGeometryCollection"/> containing the various
        /// MapObjects found in the XML.
        /// </returns>
        public static FeatureGeometryCollection ParseMultiGeometry(
            XmlReader xmlReader,
            CoordSys csys,
            int parentDimension,
            WfsNamespaces wfsNamespaces
        )
        {
            // One list is kept for each geometry kind; at most one MultiPoint, one MultiCurve and
            // one MultiPolygon are produced.
            var dPointList = new ArrayList();
            var curveList = new ArrayList();
            var ringList = new ArrayList();

            ParseMultiGeometry(xmlReader, dPointList, curveList, ringList, csys, parentDimension, wfsNamespaces);

            var geomList = new ArrayList();

            if (dPointList.Count != 0)
            {
                var dPoints = new DPoint[dPointList.Count];
                dPointList.CopyTo(dPoints);
                // All points from every member, including nested MultiPoints, become a single
                // MultiPoint.
                geomList.Add(new MultiPoint(csys, dPoints));
            }

            if (curveList.Count != 0)
            {
                var curves = new Curve[curveList.Count];
                curveList.CopyTo(curves);
                // The curves are disposed after the MultiCurve has been constructed from them.
                geomList.Add(new MultiCurve(csys, curves));
                for (var i = curves.Length - 1; i >= 0; i--)
                {
                    curves[i].Dispose();
                }
            }

            if (ringList.Count != 0)
            {
                var rings = new Ring[ringList.Count];
                ringList.CopyTo(rings);
                geomList.Add(new MultiPolygon(csys, rings));
                for (var i = rings.Length - 1; i >= 0; i--)
                {
                    rings[i].Dispose();
                }
            }

            FeatureGeometryCollection result = null;

            // A collection with no members of any kind gives null rather than an empty collection.
            if (geomList.Count != 0)
            {
                var geometries = new FeatureGeometry[geomList.Count];
                geomList.CopyTo(geometries);
                result = new FeatureGeometryCollection(csys, geometries);
                // The component geometries are disposed after the collection has been constructed
                // from them.
                for (var i = geometries.Length - 1; i >= 0; i--)
                {
                    geometries[i].Dispose();
                }
            }

            return result;
        }

        /// <summary>
        /// Determines if the specified name is that of a geometry type </summary>
        /// <param name="name">Geometry type name to be tested</param>
        /// <returns>True if the name is a geometry type, false otherwise</returns>
        public static bool IsGeometryType(string name)
        {
            // Matching is case-sensitive and on local names only. GeometryCollection and Envelope
            // are not in this list, even though other methods here handle them.
            switch (name)
            {
                case "MultiLineString":
                case "LineString":
                case "Point":
                case "MultiPoint":
                case "MultiGeometry":
                case "Polygon":
                case "MultiPolygon":
                case "Curve":
                case "CompositeCurve":
                case "MultiCurve":
                case "Surface":
                case "MultiSurface":
                    return true;
                default:
                    return false;
            }
        }

        #region Another overload of parse geometry for parsing geometry elements
        /// <summary>
        /// Parses the geometry element given as reader adding the given qualified name to the CoordSys object given
        /// </summary>
        /// <param name="reader">The xml reader to be used for parsing</param>
        /// <param name="geometryQualifiedName">The qualified name of the geometry object to be processed</param>
        /// <param name="coordSys">The coordinate system object to be used for the parsing operation</param>
        /// <param name="wfsNamespaces">A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.</param>
        /// <returns>The feature geometry corresponding to the GML</returns>
        public static FeatureGeometry ParseGeometry(XmlReader reader, string geometryQualifiedName, CoordSys coordSys, WfsNamespaces wfsNamespaces)
        {
            // The wrapping property element is consumed here, and the other overload reads its end
            // tag after parsing the geometry. Because of that, the qualified name must be the
            // element the reader is currently on.
            reader.ReadStartElement(geometryQualifiedName);
            reader.MoveToContent();
            return ParseGeometry(reader, coordSys, wfsNamespaces);
        }
        #endregion

        #region Another overload of parse geometry adding default coordinate dimension parameter
        /// <summary>
        /// Converts the geometry object represented in GML to a <see cref="FeatureGeometry"/>
        /// </summary>
        /// <param name="reader">The xml reader to be used for parsing</param>
        /// <param name="coordSys">The coordinate system object to be used for the parsing operation</param>
        /// <param name="wfsNamespaces">A <see cref="WfsNamespaces"/> object which stores all namespaces related to WFS.</param>
        /// <returns>The feature geometry corresponding to the GML</returns>
        [SuppressMessage(
            "Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity",
            Justification = "Reviewed. Suppression is OK here.")]
        public static FeatureGeometry ParseGeometry(XmlReader reader, CoordSys coordSys, WfsNamespaces wfsNamespaces)
        {
            FeatureGeometry geom = null;

            // The geometry is chosen by its local name alone; its namespace is not checked.
            string geomType = reader.LocalName;
            Curve curve;
            switch (geomType)
            {
                case "Point":
                    // The starting dimension is always 2; an srsDimension on the geometry or on a
                    // nested element overrides it.
                    geom = ParsePointType(reader, coordSys, _defaultCoordinateDimension, wfsNamespaces);
                    break;
                case "MultiLineString":
                    geom = ParseMultiLineString(reader, coordSys, _defaultCoordinateDimension, wfsNamespaces);
                    break;
                case "LineString":
                    curve = ParseLineString(reader, coordSys, _defaultCoordinateDimension, wfsNamespaces);
                    if (curve != null)
                    {
                        // Single curves are wrapped in a MultiCurve so that every linear result
                        // has the same type; the Curve is disposed once the MultiCurve has been
                        // created from it.
                        geom = CreateMultiCurve(curve, coordSys);
                        curve.Dispose();
                    }
                    break;
                case "Curve":
                    curve = ParseCurve(reader, coordSys, _defaultCoordinateDimension, wfsNamespaces);
                    if (curve != null)
                    {
                        geom = CreateMultiCurve(curve, coordSys);
                        curve.Dispose();
                    }
                    break;
                case "CompositeCurve":
                    geom = ParseCompositeCurve(reader, coordSys, _defaultCoordinateDimension, wfsNamespaces);
                    break;
                case "MultiCurve":
                    geom = ParseMultiCurve(reader, coordSys, _defaultCoordinateDimension, wfsNamespaces);
                    break;
                case "Polygon":
                    geom = ParsePolygon(reader, coordSys, _defaultCoordinateDimension, wfsNamespaces);
                    break;
                case "MultiSurface":
                    geom = ParseMultiSurface(reader, coordSys, _defaultCoordinateDimension, wfsNamespaces);
                    break;
                case "MultiPolygon":
                    geom = ParseMultiPolygon(reader, coordSys, _defaultCoordinateDimension, wfsNamespaces);
                    break;
                case "Surface":
                    geom = ParseSurface(reader, coordSys, _defaultCoordinateDimension, wfsNamespaces);
                    break;
                case "MultiPoint":
                    geom = ParseMultiPoint(reader, coordSys, _defaultCoordinateDimension, wfsNamespaces);
                    break;
                case "MultiGeometry":
                    geom = ParseMultiGeometry(reader, coordSys, _defaultCoordinateDimension, wfsNamespaces);
                    break;
                default:
                    // An unknown geometry is skipped whole and null is returned, but the wrapper's
                    // end tag below is still read.
                    reader.Skip();
                    break;
            }
            reader.MoveToContent();
            // This end tag closes the property element that wraps the geometry, not the geometry
            // itself, so the reader must already be positioned past the geometry's own end tag.
            reader.ReadEndElement();
            return geom;
        }
        #endregion

        /// <summary>
        /// Converts the given curve geometry into a multicurve geometry
        /// </summary>
        /// <param name="curve">The curve to convert</param>
        /// <param name="coordSys">The coordinate system that the curve belongs to</param>
        /// <returns>A MultiCurve object under the given coordinate system with the curve added</returns>
        private static MultiCurve CreateMultiCurve(Curve curve, CoordSys coordSys)
        {
            // This wraps one existing curve in a MultiCurve without copying it; the caller still
            // owns the curve and disposes of it.
            var multiCurveAllocation = new Curve[1];
            multiCurveAllocation[0] = curve;
            return new MultiCurve(coordSys, multiCurveAllocation);
        }
    }
}
