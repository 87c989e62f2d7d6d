/*
 * Parses the children of a label-properties XML element into property objects, then turns each
 * into a MapBasic text fragment appended to a shared StringBuilder. MwsLabelPropertiesReader picks
 * a MwsAbstractLabelProperty subclass by each child element's name. That subclass's constructor
 * consumes the element from the same XmlReader, so it has to leave the reader past its element for
 * the dispatch loop to advance. An edited-label flag given at construction is passed to the
 * visibility, text, layout and value-expression properties and changes which clauses they write.
 * Numbers are parsed and printed through invariant-culture helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using TeltaTro.MelsaNex.Mws;
using System.Xml.Linq;

namespace TeltaTro.MelsaNex.Mws
{
    
    class MwsLabelPropertiesReader
    {
        /// <summary>
        /// Parsing happens at once in the constructor, so the reader must be positioned on the
        /// label-properties element when this is called.
        /// </summary>
        internal MwsLabelPropertiesReader(XmlReader xmlReader, bool isEditedLabel)
        {
            // Stored before ReadXml runs, because ReadXml passes it on to the property
            // constructors it creates.
            _mIsEditedLabel = isEditedLabel;
            ReadXml(xmlReader);
        }

        private readonly bool _mIsEditedLabel;
        /// <summary>
        /// Properties are kept in document order, and GenerateMapBasic writes their clauses in that
        /// same order.
        /// </summary>
        internal List<MwsAbstractLabelProperty> _mPropertiesList = new List<MwsAbstractLabelProperty>();

        internal void ReadXml(XmlReader xmlReader)
        {
            // An empty element such as <X/> has no separate end tag, so ReadStartElement followed
            // by ReadEndElement cannot be used; Skip moves past it instead.
            if (xmlReader.IsEmptyElement)
            {
                xmlReader.Skip();
                return;
            }
            xmlReader.ReadStartElement();
            // IsStartElement returns false at the parent's end tag, which ends the loop. Name
            // includes any prefix, so a prefixed child matches none of these strings and falls to
            // the Skip branch.
            while (xmlReader.IsStartElement())
            {
                if ("LabelVisibility".Equals(xmlReader.Name))
                {
                    _mPropertiesList.Add(new MwsLabelVisibility(xmlReader, _mIsEditedLabel));
                }
                else if ("LabelText".Equals(xmlReader.Name))
                {
                    _mPropertiesList.Add(new MwsLabelText(xmlReader, _mIsEditedLabel));
                }
                else if ("LabelTextBox".Equals(xmlReader.Name))
                {
                    _mPropertiesList.Add(new MwsLabelTextBox(xmlReader));
                }
                else if ("LabelCallout".Equals(xmlReader.Name))
                {
                    _mPropertiesList.Add(new MwsLabelCallout(xmlReader));
                }
                else if ("LabelReferencePosition".Equals(xmlReader.Name))
                {
                    _mPropertiesList.Add(new MwsLabelReferencePosition(xmlReader));
                }
                else if ("LabelLayout".Equals(xmlReader.Name))
                {
                    _mPropertiesList.Add(new MwsLabelLayout(xmlReader, _mIsEditedLabel));
                }
                else if ("LabelBaseSize".Equals(xmlReader.Name))
                {
                    _mPropertiesList.Add(new MwsLabelBaseSize(xmlReader));
                }
                else
                {
                    // Unrecognised children are skipped whole, so the loop always moves forward.
                    xmlReader.Skip();
                }
            }
            // Consumes the parent's end tag, leaving the reader after the whole label-properties
            // element.
            xmlReader.ReadEndElement();
        }

        /// <summary>
        /// Each property appends its own clause, then a separating space is added after it; the
        /// Boolean each call returns is not checked here.
        /// </summary>
        internal void GenerateMapBasic(StringBuilder cmd)
        {
            foreach (MwsAbstractLabelProperty property in _mPropertiesList)
            {
                property.GenerateMapbasic(cmd);
                cmd.Append(" ");
            }
        }
    }

    /// <summary>
    /// Each subclass reads its element in its constructor, then writes its MapBasic clause when
    /// GenerateMapbasic is called.
    /// </summary>
    abstract class MwsAbstractLabelProperty
    {
        protected MwsAbstractLabelProperty()
        {
        }

        /// <param name="sb">The appended MapBasic text </param>
        /// <returns>Return False if the MapBasic expression cannot be appended</returns>
        internal abstract Boolean GenerateMapbasic(StringBuilder sb);
    }

    /// <summary>
    /// Maps the visible, allowOverlap, allowDuplicates and allowOutOfView attributes onto the Auto,
    /// Overlap, Duplicates and PartialSegments clauses.
    /// </summary>
    class MwsLabelVisibility : MwsAbstractLabelProperty
    {

        private readonly bool _mIsEditedLabel;

        internal MwsLabelVisibility(XmlReader xmlReader, bool isEditedLabel)
        {
            _mIsEditedLabel = isEditedLabel;
            ReadXml(xmlReader);
        }

        /// <summary>
        /// Empty defaults let GenerateMapbasic use Length &gt; 0 to tell a missing attribute from a
        /// present one.
        /// </summary>
        string _mVisible = "";
        string _mAllowOverlap = "";
        string _mAllowDuplicates = "";
        string _mAllowOutOfView = "";

        void ReadXml(XmlReader xmlReader)
        {
            if (xmlReader.IsStartElement("LabelVisibility"))
            {
                // Each attribute is read only if present and is trimmed, so visible=" true "
                // compares as "true".
                if (xmlReader.MoveToAttribute("visible"))
                {
                    _mVisible = xmlReader.GetAttribute("visible");
                    if (_mVisible != null)
                        _mVisible = _mVisible.Trim();

                }
                if (xmlReader.MoveToAttribute("allowOverlap"))
                {
                    _mAllowOverlap = xmlReader.GetAttribute("allowOverlap");
                    if (_mAllowOverlap != null)
                        _mAllowOverlap = _mAllowOverlap.Trim();
                }
                if (xmlReader.MoveToAttribute("allowDuplicates"))
                {
                    _mAllowDuplicates = xmlReader.GetAttribute("allowDuplicates");
                    if (_mAllowDuplicates != null)
                        _mAllowDuplicates = _mAllowDuplicates.Trim();
                }
                if (xmlReader.MoveToAttribute("allowOutOfView"))
                {
                    _mAllowOutOfView = xmlReader.GetAttribute("allowOutOfView");
                    if (_mAllowOutOfView != null)
                        _mAllowOutOfView = _mAllowOutOfView.Trim();
                }
                // Skip consumes the whole LabelVisibility element, including any children, so the
                // dispatcher loop can continue.
                xmlReader.Skip();
            }
        }

        /// <summary>
        /// Nothing is written for edited labels. Otherwise only attributes that were present
        /// produce clauses, and values are compared lower-cased; for example, allowOverlap="True"
        /// gives " Overlap On".
        /// </summary>
        internal override Boolean GenerateMapbasic(StringBuilder sb)
        {
            // _mIsEditedLabel = true, when we are genereating MapBasic for
            // Labels.Edit
            if (!_mIsEditedLabel)
            {
                if (_mAllowOverlap.Length > 0)
                {
                    sb.Append(" Overlap ");
                    sb.Append(_mAllowOverlap.ToLower().Equals("true") ? "On" : "Off");
                }

                if (_mAllowDuplicates.Length > 0)
                {
                    sb.Append(" Duplicates ");
                    // Only "all" or "intralayer", in any case, give On; any other value, such as
                    // "none", gives Off.
                    sb.Append((_mAllowDuplicates.ToLower().Equals("all")) ||
                              (_mAllowDuplicates.ToLower().Equals("intralayer")) ? "On" : "Off");
                }

                if (_mAllowOutOfView.Length > 0)
                {
                    sb.Append(" PartialSegments ");
                    sb.Append(_mAllowOutOfView.ToLower().Equals("true") ? "On" : "Off");
                }

                if (_mVisible.Length > 0)
                {
                    sb.Append(" Auto ");

                    // For Smart, Auto=Off achieves the same visibility result as 
                    // Auto=On with all the same settings; except that duplicates 
                    // and overlaps are still applied.
                    //
                    sb.Append(_mVisible.ToLower().Equals("true") ? "On" : "Off");
                }
            }
            // Always returns true, whether or not any clause was written.
            return true;
        }
    }

    /// <summary>
    /// Reads the font style and the label value expression from a LabelText element and writes them
    /// as MapBasic clauses.
    /// </summary>
    class MwsLabelText : MwsAbstractLabelProperty
    {

        string _mJustification;
        MwsFontStyle _mFontStyle;
        MwsLabelValueExpression _mExpression;

        private readonly bool _mIsEditedLabel;

        internal MwsLabelText(XmlReader xmlReader, bool isEdited)
        {
            _mIsEditedLabel = isEdited;
            ReadXml(xmlReader);
        }

        void ReadXml(XmlReader xmlReader)
        {
            // Child elements are looked up in this namespace, while the justification attribute is
            // looked up with no namespace.
            XNamespace ns = "http://www.teltatro.com/mxp";
            // The LabelText subtree is loaded into an XElement so its children can be queried with
            // LINQ; the Skip at the end of this method moves the outer reader on.
            XElement element = XElement.Load(xmlReader.ReadSubtree());
            XAttribute justificationAttribute = element.Attribute("justification");
            if (justificationAttribute != null)
            {
                _mJustification = justificationAttribute.Value;
                if (_mJustification != null)
                    _mJustification = _mJustification.Trim();
            }

            // Selects the FontStyle child of each BaseLabelStyle, or null where there is none,
            // which is why the loop checks for null.
            var styles = from style in element.Elements(ns + "BaseLabelStyle")
                let fontNode = style.Element(ns + "FontStyle")
                select fontNode;

            // The Mws file should have at most one font.
            foreach (XElement fontStyle in styles)
            {
                // If more than one BaseLabelStyle carries a FontStyle, each one overwrites
                // _mFontStyle and the last one wins.
                if (fontStyle != null)
                {
                    // CreateReader starts before the element, so ReadToFollowing is needed to land
                    // on the FontStyle start tag before MwsFontStyle reads it.
                    XmlReader xmlReader2 = fontStyle.CreateReader();
                    xmlReader2.ReadToFollowing("FontStyle");
                    _mFontStyle = new MwsFontStyle(xmlReader2);
                }
            }

            // Selects the StringToken child of each StringTokenList, or null where there is none.
            var tokens = from token in element.Elements(ns + "StringTokenList")
                let stringNode = token.Element(ns + "StringToken")
                select stringNode;

            foreach (XElement token in tokens)
            {
                if (token != null)
                {
                    XmlReader xmlReader2 = token.CreateReader();
                    xmlReader2.ReadToFollowing("StringToken");
                    // Steps inside StringToken so that its first child element, if any, is handed
                    // to MwsLabelValueExpression; the last token read wins.
                    xmlReader2.ReadStartElement();
                    if (xmlReader2.IsStartElement())
                    {
                        _mExpression = new MwsLabelValueExpression(xmlReader2, _mIsEditedLabel);
                    }
                }
            }
            xmlReader.Skip();
        }

        /// <summary>
        /// Writes the font clause, then LabelAlpha when a stroke opacity is set, then the value
        /// expression.
        /// </summary>
        internal override Boolean GenerateMapbasic(StringBuilder sb)
        {
            if (_mFontStyle != null)
            {
                sb.Append(" ");
                _mFontStyle.GenerateMapbasic(sb);
                if (_mFontStyle._strokeOpacity.Length > 0)
                {
                    // The _strokeOpacity value is expected to be in the range [0.0-1.0]
                    // MapBasic expects an integer in the range [0-255], so we need the
                    // rounded equivalent. 
                    double ret = XmlFormatter.XmlStringToDouble(_mFontStyle._strokeOpacity) * 255;
                    // Math.Round rounds halves to even by default; for example, 0.5 × 255 = 127.5
                    // rounds to 128, and 0.4 × 255 = 102.
                    ret = Math.Round(ret);
                    sb.Append(" LabelAlpha " + (int)ret);
                }
            }
            if (_mExpression != null)
            {
                sb.Append(" ");
                _mExpression.GenerateMapbasic(sb);
            }

            return true;
        }
    }
    /// <summary>
    /// Consumes the LabelTextBox element without reading any of it, and writes only a space.
    /// </summary>
    class MwsLabelTextBox : MwsAbstractLabelProperty
    {
        internal MwsLabelTextBox(XmlReader xmlReader)
        {
            MwsLabelTextBox.ReadXml(xmlReader);
        }

        internal static void ReadXml(XmlReader xmlReader)
        {
            xmlReader.Skip();
        }

        internal override Boolean GenerateMapbasic(StringBuilder sb)
        {
            sb.Append(" ");
            return true;
        }
    }

    /// <summary>
    /// Reads callout visibility, end style, line style and target point, and writes them as Line,
    /// line-style and Callout clauses.
    /// </summary>
    class MwsLabelCallout : MwsAbstractLabelProperty
    {
        MwsLineStyle _mLineStyle;
        MwsGMLPoint _mGmlPoint;

        string _mVisible = "";
        string _mEnd = "";

        internal MwsLabelCallout(XmlReader xmlReader)
        {
            ReadXml(xmlReader);
        }

        void ReadXml(XmlReader xmlReader)
        {
            // The attributes are read first, while the reader is still on the LabelCallout start
            // tag.
            if (xmlReader.MoveToAttribute("visible"))
            {
                _mVisible = xmlReader.GetAttribute("visible");
                if (_mVisible != null)
                    _mVisible = _mVisible.Trim();
            }

            if (xmlReader.MoveToAttribute("end"))
            {
                _mEnd = xmlReader.GetAttribute("end");
                if (_mEnd != null)
                    _mEnd = _mEnd.Trim();
            }

            // Moves back from an attribute node to the element, so that IsEmptyElement and
            // ReadStartElement apply to LabelCallout itself.
            xmlReader.MoveToElement();
            if (xmlReader.IsEmptyElement)
            {
                xmlReader.Skip();
                return;
            }
            xmlReader.ReadStartElement();
            // Children other than LineStyle and CalloutTarget are skipped so the loop moves forward.
            while (xmlReader.IsStartElement())
            {
                if ("LineStyle".Equals(xmlReader.Name))
                {
                    _mLineStyle = new MwsLineStyle(xmlReader, true);
                }
                else if ("CalloutTarget".Equals(xmlReader.Name))
                {
                    // Inside CalloutTarget only the first child is examined, either as a gml:Point
                    // or skipped, after which ReadEndElement requires the CalloutTarget end tag.
                    if (xmlReader.IsEmptyElement)
                    {
                        xmlReader.Skip();
                    }
                    else
                    {
                        xmlReader.ReadStartElement();
                        if (xmlReader.IsEmptyElement)
                        {
                            xmlReader.Skip();
                        }
                        else
                        {
                            if (xmlReader.IsStartElement("Point", "http://www.opengis.net/gml"))
                            {
                                _mGmlPoint = new MwsGMLPoint(xmlReader);
                            }
                            else
                            {
                                xmlReader.Skip();
                            }
                        }
                        xmlReader.ReadEndElement();
                    }
                }
                else
                {
                    xmlReader.Skip();
                }
            }
            xmlReader.ReadEndElement();

        }

        /// <summary>
        /// Line is written only when visible or end was present. For example, visible="false" gives
        /// " Line None" even if end="arrow". With no visible, end="Arrow" gives " Line Arrow" and
        /// end="line" gives " Line Simple". visible is compared case-sensitively, so visible="TRUE"
        /// with no end gives " Line None".
        /// </summary>
        internal override Boolean GenerateMapbasic(StringBuilder sb)
        {
            // If the callout is explicitly turned off, we won't define an arrow.
            if (_mVisible.Length > 0 || _mEnd.Length > 0)
            {
                sb.Append(" Line ");

                if (_mVisible.Equals("false"))
                {
                    sb.Append("None");
                }
                else if (_mEnd.Length > 0)
                {
                    sb.Append((_mEnd.ToLower().Equals("arrow")) ? "Arrow" : "Simple");
                }
                else
                {
                    sb.Append(_mVisible.Equals("true") ? "Simple" : "None");
                }
            }

            if (_mLineStyle != null)
            {
                sb.Append(" ");
                _mLineStyle.GenerateMapbasic(sb);
            }

            if (_mGmlPoint != null)
            {
                // For example, coordinates "10.5,20" append " Callout (10.5, 20)".
                _mGmlPoint.GenerateMapbasic(sb, " Callout ");
            }
            return true;
        }
    }
    /// <summary>
    /// Reads the gml:Point inside LabelReferencePosition and writes it as the Anchor clause.
    /// </summary>
    class MwsLabelReferencePosition : MwsAbstractLabelProperty
    {
        MwsGMLPoint _mGmlPoint;

        internal MwsLabelReferencePosition(XmlReader xmlReader)
        {
            ReadXml(xmlReader);
        }

        void ReadXml(XmlReader xmlReader)
        {
            if (xmlReader.IsEmptyElement)
            {
                xmlReader.Skip();
                return;
            }
            // Only the first child is considered, and ReadEndElement then expects the parent's end
            // tag right after it.
            xmlReader.ReadStartElement();

            // Read off the GML:Point
            if (xmlReader.IsStartElement("Point", "http://www.opengis.net/gml"))
            {
                _mGmlPoint = new MwsGMLPoint(xmlReader);
            }
            else
            {
                xmlReader.Skip();
            }
            xmlReader.ReadEndElement();
        }

        internal override Boolean GenerateMapbasic(StringBuilder sb)
        {
            // Generate the Anchor portion of the Set Map command.
            if (_mGmlPoint != null)
            {
                _mGmlPoint.GenerateMapbasic(sb, " Anchor ");
            }

            return true;
        }
    }

    /// <summary>
    /// Reads alignment, offset, orientation and angle from LabelLayout and turns them into
    /// Position, Offset, Parallel/Follow Path and Angle clauses.
    /// </summary>
    class MwsLabelLayout : MwsAbstractLabelProperty
    {
        /// <summary>
        /// Empty defaults mean "not given"; GenerateMapbasic tests Length before using any of them.
        /// </summary>
        string _mHorizontalAlignment = "";

        string _mVerticalAlignment = "";

        string _mOffsetX = "";
        string _mOffsetY = "";
        string _mLabelRelativeOrientation = "";

        string _mLabelAngle = "";
        string _mLabelAngleUom = "";

        private readonly bool _mIsEditedLabel;

        internal MwsLabelLayout(XmlReader xmlReader, bool isEditedLabel)
        {
            _mIsEditedLabel = isEditedLabel;
            ReadXml(xmlReader);
        }

        /// <summary>
        /// Isolate parsing the MXP "LabelLayout" element, and set corresponding member variables.
        /// HorizontalAlignment
        /// VerticalAlignment
        /// Offset:X
        /// Offset:Y
        /// </summary>
        /// <param name="xmlReader"></param>
        void ReadXml(XmlReader xmlReader)
        {
            if (!xmlReader.IsEmptyElement)
            {
                xmlReader.ReadStartElement();
                while (xmlReader.IsStartElement())
                {
                    if ("Alignment".Equals(xmlReader.Name))
                    {
                        xmlReader.ReadStartElement();
                        while (xmlReader.IsStartElement())
                        {
                            if ("HorizontalAlignment".Equals(xmlReader.Name))
                            {
                                // ReadElementString returns the text content and moves past the
                                // element; it throws if the element contains child elements.
                                _mHorizontalAlignment = xmlReader.ReadElementString();
                            }
                            else if ("VerticalAlignment".Equals(xmlReader.Name))
                            {
                                _mVerticalAlignment = xmlReader.ReadElementString();
                            }
                            else
                            {
                                xmlReader.Skip();
                            }
                        }
                        xmlReader.ReadEndElement();
                    }
                    else if ("Offset".Equals(xmlReader.Name))
                    {
                        // XOffset and then YOffset are required in that order and in the MXP
                        // namespace; otherwise ReadElementString throws.
                        xmlReader.ReadStartElement();
                        // Parse using the proper MXP namespace.
                        _mOffsetX = xmlReader.ReadElementString("XOffset", "http://www.teltatro.com/mxp");
                        _mOffsetY = xmlReader.ReadElementString("YOffset", "http://www.teltatro.com/mxp");
                        xmlReader.ReadEndElement();
                    }
                    else if ("LabelRelativeOrientation".Equals(xmlReader.Name))
                    {
                        // Trimmed and lower-cased here so GenerateMapbasic can compare against
                        // lower-case literals.
                        _mLabelRelativeOrientation = xmlReader.ReadElementString().Trim().ToLower();
                    }
                    else if ("LabelAngle".Equals(xmlReader.Name))
                    {
                        // The uom attribute is read before MoveToElement, because
                        // ReadElementString has to start from the element node.
                        if (xmlReader.MoveToAttribute("uom"))
                        {
                            _mLabelAngleUom = xmlReader.GetAttribute("uom");
                            if (_mLabelAngleUom != null) 
                                _mLabelAngleUom = _mLabelAngleUom.Trim();
                        }
                        xmlReader.MoveToElement();
                        _mLabelAngle = xmlReader.ReadElementString();
                    }
                    else
                    {
                        xmlReader.Skip();
                    }
                }
                xmlReader.ReadEndElement();
            }
            else
            {
                // An empty LabelLayout leaves every field empty, so only " Parallel Off " can be
                // written for it.
                xmlReader.Skip();
            }
        }

        /// <param name="sb"> MapbasicText</param>
        /// <returns>Return True</returns>
        internal override Boolean GenerateMapbasic(StringBuilder sb)
        {
            // Position is written only when both alignments are set, and the directions are
            // reversed. For example, vertical "top" with horizontal "right" gives " Position Below
            // Left"; vertical "center" with horizontal "center" gives " Position Center ";
            // vertical "center" with horizontal "left" gives " Position Right" and sets
            // radioVerticalCenter.
            Boolean radioVerticalCenter = false;
            if (_mVerticalAlignment.Length > 0 && _mHorizontalAlignment.Length > 0)
            {
                //MapBasic Position Mode :   Center, Right, Left, Above, Below, Center Above, Center Below
                //                           Right Above, Right Below, Left Above, Left Below
                sb.Append(" Position ");
                if (_mVerticalAlignment.ToLower().Equals("top"))
                {
                    sb.Append("Below ");
                }
                else if (_mVerticalAlignment.ToLower().Equals("bottom"))
                {
                    sb.Append("Above ");
                }
                else if (_mHorizontalAlignment.ToLower().Equals("center"))
                {
                    sb.Append("Center ");
                }
                else
                {
                    // This marks a label that is vertically centred and beside its anchor; such a
                    // label takes its Offset from the X value rather than the Y value.
                    radioVerticalCenter = true;
                }

                if (_mHorizontalAlignment.ToLower().Equals("right"))
                {
                    sb.Append("Left");
                }
                else if (_mHorizontalAlignment.ToLower().Equals("left"))
                {
                    sb.Append("Right");
                }
            }

            int offSetValue;
            if (radioVerticalCenter)
            {
                // int.TryParse rejects decimal text such as "2.5", in which case no Offset is
                // written; for example, XOffset "-4" gives " Offset 4".
                if (_mOffsetX.Length > 0 && int.TryParse(_mOffsetX, out offSetValue))
                {
                    // MapBasic expects absolute values.
                    sb.Append(string.Concat(" Offset ", Math.Abs(offSetValue)));
                }
            }
            else if (_mOffsetX.Length > 0 && int.TryParse(_mOffsetY, out offSetValue))
            {
                // MapBasic expects absolute values.
                sb.Append(string.Concat(" Offset ", Math.Abs(offSetValue)));
            }

            // For new labels an orientation clause is always written: "followpath" gives Follow
            // Path, "parallel" gives Parallel On, and any other or missing value gives Parallel
            // Off.
            if (!_mIsEditedLabel)
            {
                if (_mLabelRelativeOrientation.Length > 0)
                {
                    if (_mLabelRelativeOrientation.Equals("followPath".ToLower()))
                    {
                        sb.Append(" Follow Path ");
                    }
                    else if (_mLabelRelativeOrientation.Equals("parallel".ToLower()))
                    {
                        sb.Append(" Parallel On ");
                    }
                    else
                    {
                        sb.Append(" Parallel Off ");
                    }
                }
                else
                {
                    sb.Append(" Parallel Off ");
                }
            }

            // Angle is written only for edited labels, as an absolute value in degrees. For
            // example, -45 gives 45, and 0.5 with the radian uom gives about 28.65.
            if (_mLabelAngle.Length > 0 && _mIsEditedLabel)
            {
                double dblAngle = Math.Abs(XmlFormatter.XmlStringToDouble(_mLabelAngle));
                if (_mLabelAngleUom.Equals("teltatro:angle rad"))
                {
                    // Conversion from radians to degrees.
                    dblAngle = (dblAngle * 180) / Math.PI;
                }
                // Formatted with the invariant culture, so the decimal separator is always a
                // period.
                sb.Append(" Angle " + MapBasicFormatter.DoubleToMbString(dblAngle));
            }

            return true;
        }
    }
    /// <summary>
    /// Consumes the LabelBaseSize element without reading any of it, and writes only a space.
    /// </summary>
    class MwsLabelBaseSize : MwsAbstractLabelProperty
    {

        internal MwsLabelBaseSize(XmlReader xmlReader)
        {
            ReadXml(xmlReader);
        }

        internal static void ReadXml(XmlReader xmlReader)
        {
            xmlReader.Skip();
        }

        internal override Boolean GenerateMapbasic(StringBuilder sb)
        {
            sb.Append(" ");
            return true;
        }
    }
    class MwsLabelValueExpression : MwsAbstractLabelProperty
    {
        string _mExpression = "";

        private readonly bool _mIsEditedLabel;

        internal MwsLabelValueExpression(XmlReader xmlReader, bool isEditedLabel)
        {
            _mIsEditedLabel = isEditedLabel;
            ReadXml(xmlReader);
        }

        void ReadXml(XmlReader xmlReader)
        {
            if (xmlReader.IsStartElement())
            {
                // Only these six wrapper names are accepted; any other element is skipped and the
                // expression stays empty.
                if ("StringValueExpression".Equals(xmlReader.Name) || "NumericValueExpression".Equals(xmlReader.Name) || "DateValueExpression".Equals(xmlReader.Name) || "DateTimeValueExpression".Equals(xmlReader.Name) || "TimeValueExpression".Equals(xmlReader.Name) || "BooleanValueExpression".Equals(xmlReader.Name))
                {
                    if (xmlReader.IsEmptyElement)
                    {
                        xmlReader.Skip();
                        return;
                    }
                    xmlReader.ReadStartElement();
                    // Only the first child element's text becomes the expression, and
                    // ReadEndElement then expects the wrapper's end tag.
                    if (xmlReader.IsStartElement())
                    {
                        _mExpression = xmlReader.ReadElementString();
                    }
                    xmlReader.ReadEndElement();
                }
                else
                {
                    xmlReader.Skip();
                }
            }
        }

        /// <summary>
        /// A blank or whitespace-only expression writes nothing. Otherwise " With " is written, or
        /// " Text " when editing, followed by the expression with single quotes turned into double
        /// quotes; for example, 'Pop: ' + City becomes "Pop: " + City.
        /// </summary>
        internal override Boolean GenerateMapbasic(StringBuilder sb)
        {
            // For Edit we need to use "Text" not "With"
            if (_mExpression.Trim().Length > 0)
            {
                sb.Append(_mIsEditedLabel ? " Text " : " With ");
                //The .mwt/mxp uses ' for text instead of " 
                _mExpression = _mExpression.Replace("'", "\"");
                sb.Append(_mExpression);
            }
            return true;
        }
    }

    /// <summary>
    /// Holds the coordinates text of a gml:Point and writes it as a parenthesised X, Y pair after a
    /// given clause keyword.
    /// </summary>
    class MwsGMLPoint
    {
        string _mCoordinates;

        internal MwsGMLPoint(XmlReader xmlReader)
        {
            ReadXml(xmlReader);
        }

        void ReadXml(XmlReader xmlReader)
        {
            if (xmlReader.IsEmptyElement)
            {
                xmlReader.Skip();
                return;
            }
            xmlReader.ReadStartElement();

            // Read off the "coordinates" element
            while (xmlReader.IsStartElement("coordinates", "http://www.opengis.net/gml"))
            {
                _mCoordinates = xmlReader.ReadElementString();
            }
            xmlReader.ReadEndElement();

        }

        /// <summary>
        /// Retrieve a (double, double) pair for the _mCoordinate, and format them to a MapBasic-parseable format.
        /// Double should be formatted to a series of numeral, a decimal point and digits.
        /// MapBasic uses the default machine culture for parsing floating point, so formatting must meet US conventions.
        /// </summary>
        internal Boolean GenerateMapbasic(StringBuilder sb, string clause)
        {
            if (!string.IsNullOrEmpty(_mCoordinates))
            {
                // Only exactly two comma-separated parts are used; for example, "1,2,3" or "5"
                // writes nothing, while "10.5, 20" gives (10.5, 20) because Double.Parse accepts
                // the surrounding whitespace.
                string[] strings = _mCoordinates.Split(',');

                // We only generate for 2D coordinates.
                if (strings.Length == 2)
                {
                    double doubleX = XmlFormatter.XmlStringToDouble(strings[0]);
                    double doubleY = XmlFormatter.XmlStringToDouble(strings[1]);
                    sb.Append(clause);
                    sb.AppendFormat("({0}, {1})", MapBasicFormatter.DoubleToMbString(doubleX), MapBasicFormatter.DoubleToMbString(doubleY));
                }
            }
            // Returns true even when nothing was appended.
            return true;
        }
    }
}
