/*
 * Reads a DisplayConditions element, covering map size, zoom and centre, display coordinate
 * system, resize method and raster conditions, into fields. GenerateMapBasic then writes these as
 * one MapBasic line made of an optional Zoom/Units/Center clause, Preserve Scale or Preserve Zoom,
 * an optional CoordSys clause and the raster settings. The properties expose the same values, and
 * _resizeMethod translates between the XML spelling and the MapBasic spelling.
 */
using  System;
using System.Text;
using System.Xml;

namespace TeltaTro.MelsaNex.Mws
{
  class MwsMapAttributeReader
  {
    internal MwsMapAttributeReader(XmlReader xmlReader)
    {
      ReadXml(xmlReader);
    }

    /// <summary>
    /// Consumes nothing unless the reader is on DisplayConditions. It returns true in every case
    /// that does not throw.
    /// </summary>
    internal bool ReadXml(XmlReader xmlReader)
    {
      // <DisplayConditions>
      if (xmlReader.IsStartElement("DisplayConditions", MwsTags.nsMXPString))
      {
        xmlReader.ReadStartElement();   // <DisplayConditions>

        while (xmlReader.IsStartElement())
        {
          // <MapSize>
          if (xmlReader.IsStartElement("MapSize", MwsTags.nsMXPString))
          {
            // The uom attribute is read before entering MapSize. ImageWidth must come before
            // ImageHeight, and Convert.ToInt32 throws FormatException on text that is not an
            // integer.
            _unit = xmlReader.GetAttribute("uom");
            xmlReader.ReadStartElement(); // read start element of <MapSize>
            if ("ImageWidth".Equals(xmlReader.Name))
            {
              _width = Convert.ToInt32(xmlReader.ReadElementContentAsString("ImageWidth", MwsTags.nsMXPString));
            }
            if ("ImageHeight".Equals(xmlReader.Name))
            {
              _height = Convert.ToInt32(xmlReader.ReadElementContentAsString("ImageHeight", MwsTags.nsMXPString));
            }
            xmlReader.ReadEndElement(); // </MapSize>
          }
            // <ZoomAndCenter>
          else if (xmlReader.IsStartElement("ZoomAndCenter", MwsTags.nsMXPString))
          {
            xmlReader.ReadStartElement(); // <ZoomAndCenter>

            // Read after entering ZoomAndCenter, so the uom comes from the node the reader lands
            // on next rather than from ZoomAndCenter itself. The "teltatro:length" text is removed
            // and the rest trimmed, so "teltatro:length km" gives "km".
            _mZoomUnit = xmlReader.GetAttribute("uom");
            if (_mZoomUnit != null)
            {
              _mZoomUnit = _mZoomUnit.Replace("teltatro:length", "");
              _mZoomUnit = _mZoomUnit.Trim();
            }

            if (xmlReader.IsStartElement("MapZoom", MwsTags.nsMXPString))
            {
              xmlReader.ReadStartElement("MapZoom", MwsTags.nsMXPString);
              xmlReader.MoveToElement();
              // ReadContentAsDouble parses the text with XmlConvert rules, which do not depend on
              // the current culture.
              _mZoom = xmlReader.ReadContentAsDouble();
              xmlReader.ReadEndElement();

              if (xmlReader.IsStartElement("Point", MwsTags.nsGMLString))
              {
                xmlReader.ReadStartElement("Point", MwsTags.nsGMLString);
                if (xmlReader.IsStartElement("coordinates", MwsTags.nsGMLString))
                {
                  // The coordinates text is kept verbatim and later placed inside "Center (...)".
                  _mCentre = xmlReader.ReadElementString("coordinates", MwsTags.nsGMLString);
                }
                xmlReader.ReadEndElement();
              }
            }
            xmlReader.ReadEndElement(); // </ZoomAndCenter>
          }
            // <DisplayCoordSys  uom="teltatro:coordsys">
          else if (xmlReader.IsStartElement("DisplayCoordSys", MwsTags.nsMXPString))
          {
            xmlReader.ReadStartElement(); // DisplayCoordSys
            if ("SRSName".Equals(xmlReader.Name))
            {
              _mCoordinateSystem = xmlReader.ReadElementString("SRSName", MwsTags.nsMXPString);
              if (_mCoordinateSystem.Length > 0)
              {
                // The prefix is removed and "Earth Projection " is put in front. An empty SRSName
                // stays empty, so no CoordSys clause is written.
                _mCoordinateSystem = _mCoordinateSystem.Replace("teltatro:coordsys", "");
                _mCoordinateSystem = "Earth Projection " + _mCoordinateSystem;
              }
            }
            xmlReader.ReadEndElement();
          }
          else if (xmlReader.IsStartElement("ResizeMethod", MwsTags.nsMXPString))
          {
            _mResizeMethod = xmlReader.ReadElementString("ResizeMethod", MwsTags.nsMXPString);
          }
          else if (xmlReader.IsStartElement("RasterConditions", MwsTags.nsMXPString))
          {
            _mRasterAttribute = new MwsRasterAttributesReader(xmlReader);
            xmlReader.ReadElementString();
          }
          else
          {
            // Unrecognised children are skipped so that the loop can reach the next sibling.
            xmlReader.Skip();
          }
        }
        xmlReader.ReadEndElement(); // </DisplayConditions>
      }
      return true;
    }

    internal void GenerateMapBasic(StringBuilder displayAttributeMapBasic)
    {
      // Format: Zoom 11.0 Units "km" Center(-97.75567486069336,30.294194602856527), Preserve Scale CoordSys Earth Projection 8, 104, "m", -97, 0, 1, 500000, 0 Bounds(-626172.17579999997, -5466755.5263999999) (1744598.8242, -216244.47340000001);

      // Write Map Zoom
      if (_mZoom > 0 && !String.IsNullOrEmpty(_mZoomUnit) && !String.IsNullOrEmpty(_mCentre))
      {
        // The Zoom clause is written only when the zoom is positive and both the unit and the
        // centre are non-empty. The zoom value is formatted by MapBasicFormatter.
        displayAttributeMapBasic.AppendFormat(" Zoom {0} Units \"{1}\" Center ({2})",
                                   MapBasicFormatter.DoubleToMbString(_mZoom),
                                   _mZoomUnit,
                                   _mCentre);
      }

      // Write Resize Method
      if (_mResizeMethod != null && _mResizeMethod.Equals("preserveScale"))
      {
        // Only the exact, case-sensitive value "preserveScale" yields Preserve Scale. A missing or
        // any other value falls through to Preserve Zoom.
        displayAttributeMapBasic.Append(" Preserve Scale");
      }
      else      // Preserve Zoom, this will work with any apps..
      {
        displayAttributeMapBasic.Append(" Preserve Zoom");
      }

      // Write Zoom Coordinate System
      if (!String.IsNullOrEmpty(_mCoordinateSystem))
      {
        displayAttributeMapBasic.AppendFormat(" CoordSys {0}", _mCoordinateSystem);
      }

      if (_mRasterAttribute != null)
      {
        _mRasterAttribute.GenerateMapBasic(displayAttributeMapBasic);
      }

      displayAttributeMapBasic.AppendLine();
    }

    #region features
    //child fields, not serialized
    private string _mZoomUnit;
    internal double _zoom {
      get
      {
        return _mZoom;
      }
      set
      {
        _mZoom = value;
      }
    }

    internal string _zoomUnit {
      get
      {
        return _mZoomUnit;
      }
      set
      {
        _mZoomUnit = value;
      }
    }
    internal string _center
    {
      get
      {
        return _mCentre;
      }
      set
      {
        _mCentre = value;
      }
    }

    /// <summary>
    /// Getting returns "Preserve Scale" only for a stored "preserveScale". Setting "Preserve Scale"
    /// stores "preserveScale", and any other string stores "preserveZoom". The setter needs a
    /// non-null value because it calls value.Equals.
    /// </summary>
    internal string _resizeMethod
    {
      get
      {
        return "preserveScale".Equals(_mResizeMethod)
          ? "Preserve Scale"
          : "Preserve Zoom";
      }
      set
      {
        _mResizeMethod = value.Equals("Preserve Scale")
          ? "preserveScale"
          : "preserveZoom";
      }
    }

    internal string _coordSys
    {
      get
      {
        return _mCoordinateSystem;
      }
      set
      {
        _mCoordinateSystem = value;
      }
    }

    /// <summary>
    /// Both raster properties dereference _mRasterAttribute, which is set only when
    /// RasterConditions was read.
    /// </summary>
    internal string _imageReprojection { 
      get
      {
        return _mRasterAttribute._imageReprojection;
      }
      set
      {
        _mRasterAttribute._imageReprojection = value;
      }
    }

    internal string _imageResampling
    {
      get
      {
        return _mRasterAttribute._imageResampling;
      }
      set
      {
        _mRasterAttribute._imageResampling = value;
      }
    }

    /// <summary>
    /// The width and height stay 0, and the unit null, unless MapSize supplied them.
    /// </summary>
    internal int _height { get; private set; }
    internal string _unit { get; private set; }
    internal int _width { get; private set; }
    #endregion

    #region entirely not serialized

    private double _mZoom;
    private string _mCentre;
    private string _mResizeMethod;
    private string _mCoordinateSystem;
    private MwsRasterAttributesReader _mRasterAttribute;
    #endregion
  }
}
