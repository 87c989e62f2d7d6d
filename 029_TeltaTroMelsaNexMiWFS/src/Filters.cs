/*
 * Reads which filter operators a capabilities element advertises, using XPath queries under the
 * ogc prefix. Create picks the 1.1.0 or 2.0.0 subclass by exact version match and throws for any
 * other version. The base class keeps the element and namespace manager, reads spatial operators
 * and the presence of logical operators itself, and leaves geometry operands and scalar operators
 * to the subclasses, whose XML shapes differ. Each property runs its query again on every read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace TeltaTro.MelsaNex.MiWFS
{
    /// <summary>
    /// Maintains state for Operators
    /// </summary>
    public abstract class Filters
    {
        #region protected members

        /// <summary>
        /// Root element for every query; the constructor rejects null, so it is always set.
        /// </summary>
        protected readonly XElement _filterElement;
        /// <summary>
        /// Maps the ogc prefix for the XPath queries; the constructor does not check it for null.
        /// </summary>
        protected readonly XmlNamespaceManager _nsManager;

        #endregion protected members

        /// <summary>
        /// Factory method to create new Filters.
        /// </summary>
        /// <param name="version"></param>
        /// <param name="filterElement"></param>
        /// <param name="nsManager"></param>
        /// <returns>Filters</returns>
        /// <exception cref="WfsCapabilitiesReader.WfsCapabilitiesVersionException"></exception>
        public static Filters Create(Version version,
            XElement filterElement,
            XmlNamespaceManager nsManager)
        {
            Filters retValue;
            // Version.Equals compares every component, so a version given as 1.1 (no build number)
            // does not match 1.1.0 and ends in the exception.
            if (version.Equals(new Version(1, 1, 0)))
            {
                retValue = new Filters110(filterElement, nsManager);
            }
            else if (version.Equals(new Version(2, 0, 0)))
            {
                retValue = new Filters200(filterElement, nsManager);
            }
            else
            {
                throw new WfsCapabilitiesReader.WfsCapabilitiesVersionException(
                                                string.Format(CultureInfo.CurrentCulture,
                                                              "Incorrect version {0}.", version));
            }
            return retValue;
        }

        protected Filters(XElement filterElement, XmlNamespaceManager nsManager)
        {
            if (filterElement == null)
            {
                // Thrown without a parameter name, so callers only learn the exception type.
                throw new ArgumentNullException();
            }
            _filterElement = filterElement;
            _nsManager = nsManager;
        }

        /// <summary>
        /// SpatialOperators
        /// </summary>
        public IEnumerable<Operator> SpatialOperators
        {
            get
            {
                // The name predicate is appended after the prefixed path, so it filters only the
                // last step and keeps SpatialOperator elements that carry a name attribute.
                var attributes = (from XElement element in
                                       _filterElement.XPathSelectElements(_nsManager.XPathWithNamespace("ogc",
                                                   "./Spatial_Capabilities/SpatialOperators/SpatialOperator") + "[@name]",
                                                   _nsManager)
                                  select element.Attribute("name"));

                // The LINQ projection is deferred, so Operator objects are created on enumeration;
                // duplicate names are kept, one Operator per element.
                return (from attribute in attributes where attribute != null select new Operator(attribute.Value));
            }
        }

        /// <summary>
        /// GeometryOperands
        /// </summary>
        public abstract IEnumerable<Operator> GeometryOperands { get; }

        /// <summary>
        /// ScalarOperators
        /// </summary>
        public abstract IEnumerable<Operator> ScalarOperators { get; }

        /// <summary>
        /// LogicalOperators
        /// </summary>
        public bool LogicalOperators
        {
            get
            {
                // True when a LogicalOperators element exists, whatever it contains; both versions
                // read it the same way.
                return _filterElement.XPathSelectElement(_nsManager.XPathWithNamespace("ogc", "./Scalar_Capabilities/LogicalOperators"), _nsManager) != null;
            }
        }
    }
}
