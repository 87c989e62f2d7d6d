/*
 * Reads WFS 2.0.0 filter capabilities, where geometry operands and comparison operators are named
 * by a name attribute, matching how the base class reads spatial operators.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace TeltaTro.MelsaNex.MiWFS
{
    public class Filters200 : Filters
    {
        public Filters200(XElement featureType, XmlNamespaceManager nsManager)
            : base(featureType, nsManager)
        {
        }

        /// <summary>
        /// GeometryOperands
        /// </summary>
        public override IEnumerable<Operator> GeometryOperands
        {
            get
            {
                // The unprefixed name predicate is appended after the prefixed path, so only
                // GeometryOperand elements carrying a name attribute are selected.
                var attributes =
                    from XElement element in
                        _filterElement.XPathSelectElements(_nsManager.XPathWithNamespace("ogc",
                            "./Spatial_Capabilities/GeometryOperands/GeometryOperand") + "[@name]",
                            _nsManager)
                    select element.Attribute("name");


                // The attribute value, not the element text, becomes the Operator; the null check
                // guards again against elements lacking the attribute.
                return from attribute in attributes where attribute != null select new Operator(attribute.Value);
            }
        }

        /// <summary>
        /// ScalarOperators
        /// </summary>
        public override IEnumerable<Operator> ScalarOperators
        {
            get
            {
                // Same pattern for ComparisonOperator elements; ScalarOperators does not include
                // logical operators, which the base class reports separately.
                var attributes =
                    from XElement element in
                        _filterElement.XPathSelectElements(_nsManager.XPathWithNamespace("ogc",
                            "./Scalar_Capabilities/ComparisonOperators/ComparisonOperator") + "[@name]",
                                                _nsManager)
                    select element.Attribute("name");

                // Each remaining name value yields one Operator, duplicates kept, created only
                // when the sequence is enumerated.
                return from attribute in attributes where attribute != null select new Operator(attribute.Value);
            }
        }
    }
}
