/*
 * Reads WFS 1.1.0 filter capabilities, where geometry operands and comparison operators are given
 * as element text rather than name attributes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace TeltaTro.MelsaNex.MiWFS
{
    public class Filters110 : Filters
    {
        public Filters110(XElement featureType, XmlNamespaceManager nsManager)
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
                var elements = _filterElement.XPathSelectElements(_nsManager.XPathWithNamespace("ogc", "./Spatial_Capabilities/GeometryOperands/GeometryOperand"),
                                                            _nsManager);
                // Every GeometryOperand element yields an Operator from its text, including one
                // built from an empty string when the element has no content.
                return elements.Select(element => new Operator(element.Value));
            }
        }

        /// <summary>
        /// ScalarOperators
        /// </summary>
        public override IEnumerable<Operator> ScalarOperators
        {
            get
            {
                var elements = _filterElement.XPathSelectElements(_nsManager.XPathWithNamespace("ogc", "./Scalar_Capabilities/ComparisonOperators/ComparisonOperator"),
                                                            _nsManager);
                // ScalarOperators covers only comparison operators; each ComparisonOperator text
                // becomes one Operator, with no trimming or de-duplication here.
                return elements.Select(element => new Operator(element.Value));
            }
        }
    }
}
