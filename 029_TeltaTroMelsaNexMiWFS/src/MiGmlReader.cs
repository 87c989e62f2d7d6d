/*
 * Streams features out of a GML document. MiGmlFeatureCollection indexes its columns by alias and
 * remembers the geometry column, and MiGmlFeatureEnumerator walks the shared XmlReader one feature
 * element at a time. Each element inside a feature is named by its path of unmapped ancestors,
 * such as "address/street", and that path is looked up in the alias map. The lookup decides
 * whether the element is a value, a geometry, or a container to step into. Because the collection
 * and its enumerator share one reader, reading strictly follows document order.
 */
using System;
using System.IO;
using System.Collections;
using System.Linq;
using System.Xml;
using TeltaTro.MelsaNex.MiGeometry;

namespace TeltaTro.MelsaNex.MiWFS
{
	public class MiGmlFeatureCollection : GmlFeatureCollection
	{
		internal Hashtable _idToColumnMap { get; }
		internal Column _objectColumn { get; }
		public XmlReader XmlReader { get; }
		public Stream FileStream { get; }
		public string FeatureType { get; }
		public string ColumnNamespaceUrl { get; }
		public CoordSys CoordSys { get; }
		public WfsNamespaces WfsNamespaces { get; }

		internal MiGmlFeatureCollection(XmlReader reader, Stream fileStream, string featureType, Columns columns,
			string columnNamespaceUrl, CoordSys coordSys, WfsNamespaces wfsNamespaces)
		{
			XmlReader = reader;
			FileStream = fileStream;
			FeatureType = featureType;
			ColumnNamespaceUrl = columnNamespaceUrl;
			Columns = columns;
			CoordSys = coordSys;
			_idToColumnMap = new Hashtable();
			WfsNamespaces = wfsNamespaces;

			foreach (Column col in columns)
			{
				try
				{
					// Add throws ArgumentException on a repeated alias and ArgumentNullException,
					// a subclass, on a null one. Both are swallowed, so the first column with a
					// given alias wins and the rest stay out of the map.
					_idToColumnMap.Add(col.Alias, col);
					if (col.DataType == MiDbType.FeatureGeometry)
					{
						// When several geometry columns are mapped, the last one becomes the
						// object column.
						_objectColumn = _idToColumnMap[col.Alias] as Column;
					}
				}
				catch (ArgumentException)
				{
				}
			}
		}
		protected override GmlFeatureEnumerator GetGmlFeatureEnumerator()
		{
			return new MiGmlFeatureEnumerator(this);
		}
	}

	public class MiGmlFeatureEnumerator : GmlFeatureEnumerator
	{
		private readonly MiGmlFeatureCollection _featureCollection;
		readonly int _featureMembersDepth;
		bool _isFeatureMember;
		readonly WfsNamespaces _wfsNamespaces;

		internal MiGmlFeatureEnumerator(MiGmlFeatureCollection featureCollection)
		{
			_featureCollection = featureCollection;
			_wfsNamespaces = _featureCollection.WfsNamespaces;

			_featureCollection.XmlReader.MoveToContent();
			// Depth of the node the reader is on when enumeration starts; only elements deeper
			// than this are treated as features.
			_featureMembersDepth = _featureCollection.XmlReader.Depth;


			// The current node's namespace is used for the optional boundedBy and featureMembers
			// elements that may precede the features.
			string gmlUri = _featureCollection.XmlReader.NamespaceURI;
			if (_featureCollection.XmlReader.IsStartElement("boundedBy", gmlUri))
			{
				_featureCollection.XmlReader.Skip();
				_featureCollection.XmlReader.MoveToContent();
			}
			if (_featureCollection.XmlReader.IsStartElement("featureMembers", gmlUri))
			{
				_featureCollection.XmlReader.ReadStartElement("featureMembers", gmlUri);
			}
			_isFeatureMember = false;
			SkipGeometry = false;
		}

		protected override Feature ParseFeature()
		{
			Feature feature = null;

			// An optional wrapper (gml:featureMember, wfs:member or gml:member) is opened first.
			// The flag is set here and not cleared later, and while it is set each call reads one
			// end tag before returning.
			if (_featureCollection.XmlReader.IsStartElement("featureMember", _wfsNamespaces.GmlUri))
			{
				_featureCollection.XmlReader.ReadStartElement("featureMember", _wfsNamespaces.GmlUri);
				_isFeatureMember = true;
			}
			else if (_featureCollection.XmlReader.IsStartElement("member", _wfsNamespaces.WfsUri))
			{
				_featureCollection.XmlReader.ReadStartElement("member", _wfsNamespaces.WfsUri);
				_isFeatureMember = true;
			}
			else if (_featureCollection.XmlReader.IsStartElement("member", _wfsNamespaces.GmlUri))
			{
				_featureCollection.XmlReader.ReadStartElement("member", _wfsNamespaces.GmlUri);
				_isFeatureMember = true;
			}

			string fullFeatName = _featureCollection.FeatureType;
			string ns = _featureCollection.ColumnNamespaceUrl;

			string[] splitFeatType = fullFeatName.Split(':');
			// The local name is the part after the colon when the type has exactly one colon,
			// otherwise the whole string: "app:Roads" gives "Roads".
			string localFeatName = (splitFeatType.Length == 2) ? splitFeatType[1] : splitFeatType[0];

			_featureCollection.XmlReader.MoveToContent();
			// An element at or above the starting depth means the features are exhausted, so
			// feature stays null and enumeration ends.
			if (_featureCollection.XmlReader.Depth > _featureMembersDepth)
			{
				// The element is accepted by its exact prefixed name, or by local name plus the
				// column namespace, so another prefix bound to that namespace still matches.
				if (_featureCollection.XmlReader.Name == fullFeatName ||
					(_featureCollection.XmlReader.LocalName == localFeatName && _featureCollection.XmlReader.NamespaceURI == ns))
				{
					var parsedItems = new Stack();
					feature = new Feature(_featureCollection.Columns);

					int featureDepth = _featureCollection.XmlReader.Depth;
					_featureCollection.XmlReader.MoveToContent();
					_featureCollection.XmlReader.ReadStartElement();

					if (_featureCollection.XmlReader.IsStartElement("boundedBy", _wfsNamespaces.GmlUri))
					{
						_featureCollection.XmlReader.Skip();
						_featureCollection.XmlReader.MoveToContent();
					}

					_featureCollection.XmlReader.MoveToContent();
					while (_featureCollection.XmlReader.Depth > featureDepth)
					{
						string currentElem = _featureCollection.XmlReader.LocalName;
						// Nesting level below the feature's direct children; popping the stack
						// down to this size drops ancestors that have already closed.
						int depthDiff = _featureCollection.XmlReader.Depth - (featureDepth + 1);
						while (parsedItems.Count > depthDiff)
						{
							parsedItems.Pop();
						}
						var parsedItemsArray = parsedItems.Cast<object>().ToArray();
						// The stack enumerates innermost first and each name is prepended. With
						// "addr" pushed before "loc" and current element "street", the path is
						// "addr/loc/street".
						string arrayName = parsedItemsArray.Aggregate(
							currentElem, (current, name) => name + "/" + current);

						var col = _featureCollection._idToColumnMap[arrayName] as Column;

						if (col != null)
						{
							if (col.DataType == MiDbType.FeatureGeometry)
							{
                                if (SkipGeometry)
                                {
                                    _featureCollection.XmlReader.Skip();
                                }
                                else
                                {
                                    // It is preferable not to match on geometry type name e.g. polyProperty
                                    // since some data providers do not follow the GML specification with
                                    // the naming of the geometries. A better approach is to identify the 
                                    // type of geometry (poly, point, mline etc) during runtime rather than
                                    // at parse (column creation) time. This way the data provider can be 
                                    // referencing any type of geometry e.g. polyProperty, mlineProperty etc.
                                    string geomName = _featureCollection.XmlReader.Name;
                                    ParseGeom(feature, geomName, _featureCollection.CoordSys);
                                }
                            }
							else
							{
								ParseVal(feature, col);
							}
						}
						else
						{
							// A geometry column with an empty alias is never matched by path.
							// Instead, an unmapped element whose name is a GML geometry type is
							// taken as the feature's geometry.
							if (_featureCollection._objectColumn != null &&
								_featureCollection._objectColumn.Alias.Length == 0 &&
								GmlReader.IsGeometryType(currentElem))
							{
								ParseGeom(feature, _featureCollection.CoordSys, _wfsNamespaces);
							}
							else
							{
								// Any other unmapped element is entered, and text and closing
								// nodes are skipped until the next start tag or the feature's end.
								// Its name is then pushed so its children get path-qualified
								// names.
								_featureCollection.XmlReader.Read();
								while (!_featureCollection.XmlReader.IsStartElement() &&
									   _featureCollection.XmlReader.Depth > featureDepth)
								{
									_featureCollection.XmlReader.Skip();
								}
								parsedItems.Push(currentElem);
							}
						}
						_featureCollection.XmlReader.MoveToContent();
					}
					_featureCollection.XmlReader.MoveToContent();
					// Consumes the feature's end tag.
					_featureCollection.XmlReader.ReadEndElement();
				}
			}

			if (_isFeatureMember)
			{
				_featureCollection.XmlReader.ReadEndElement();
			}

			return feature;
		}

		public override void Dispose()
		{
			// Closes both the file stream and the XmlReader that the enumerator shares with the
			// collection.
			if (_featureCollection.FileStream != null)
			{
				_featureCollection.FileStream.Close();
				_featureCollection.FileStream.Dispose();
			}
			_featureCollection.XmlReader?.Close();
		}

		private void ParseVal(Feature feature, Column col)
		{
			if (col != null)
			{
				object val = null;
				// Empty text stores null for the column rather than a default value.
				string text = _featureCollection.XmlReader.ReadString();
				MiDbType dbType = col.DataType;

				if (!string.IsNullOrEmpty(text))
				{
					// XmlConvert parses culture-independent XML Schema forms, so "3.5" gives 3.5
					// in any locale. Malformed text throws FormatException out of the enumeration,
					// and a MiDbType with no case stores null.
					switch (dbType)
					{
						case MiDbType.String:
							val = text;
							break;

						case MiDbType.Int:
							val = XmlConvert.ToInt32(text);
							break;

						case MiDbType.Double:
							val = XmlConvert.ToDouble(text);
							break;

						case MiDbType.DbaseDecimal:
							val = XmlConvert.ToDouble(text);
							break;

						case MiDbType.Date:
							// The Date conversion drops the time of day.
							val = (Date)XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Unspecified);
							break;

						case MiDbType.DateTime:
							val = XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Unspecified);
							break;

						case MiDbType.Time:
							// Only the time of day is kept, because Time takes the ticks modulo
							// one day.
							val = new Time(XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Unspecified));
							break;

						case MiDbType.Boolean:
							val = XmlConvert.ToBoolean(text);
							break;

						case MiDbType.SmallInt:
							val = XmlConvert.ToInt16(text);
							break;
					}
				}
				feature[col.Alias] = val;
			}
			else
			{
				XmlUtils.ThrowXmlException(_featureCollection.XmlReader, "TeltaTro.Data.InvalidColumn", new[] { new[] { "col" } });
			}
			_featureCollection.XmlReader.Skip();
		}

		private void ParseGeom(Feature feature, CoordSys coordSys, WfsNamespaces wfsNamespaces)
		{
			_featureCollection.XmlReader.MoveToContent();
			feature.Geometry = GmlReader.ParseGeometry(_featureCollection.XmlReader, coordSys, wfsNamespaces);
		}

		private void ParseGeom(Feature feature, string geometryQualifiedName, CoordSys coordSys)
		{
			_featureCollection.XmlReader.MoveToContent();
			feature.Geometry = null;
			// An empty geometry element gives a null geometry and is simply skipped.
			if (!_featureCollection.XmlReader.IsEmptyElement)
			{
				feature.Geometry = GmlReader.ParseGeometry(_featureCollection.XmlReader, geometryQualifiedName, coordSys, _wfsNamespaces);
			}
			else
			{
				_featureCollection.XmlReader.Skip();
			}
		}
	}
}
