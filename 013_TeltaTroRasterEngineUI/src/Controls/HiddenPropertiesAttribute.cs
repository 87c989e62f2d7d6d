using System;
using System.Collections.Generic;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Custom attribute to indicate whether or not certain
    /// properties should be hidden.
    /// </summary>
    public class HiddenPropertiesAttribute : Attribute
    {
        #region Fields
        /// <summary>
        /// The properties
        /// </summary>
        private List<string> hiddenProperties = new List<string>();
        #endregion //Fields

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="HiddenPropertiesAttribute"/> class.
        /// </summary>
        /// <param name="properties">A semi-colon delimited list of properties. Example: HiddenPropertiesAttribute("Prop1; Prop2; Prop3; Prop4;")</param>
        public HiddenPropertiesAttribute(string properties)
        {
            // Splits on ';' and trims each name. "Prop1; Prop2;" gives "Prop1", "Prop2" and an
            // empty entry from the trailing semicolon. A null argument throws.
            foreach (var prop in properties.Split(';'))
            {
                this.Properties.Add(prop.Trim());
            }
        }
        #endregion //Constructors

        #region Properties
        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>The properties.</value>
        public List<string> Properties
        {
            get
            {
                return this.hiddenProperties;
            }
        }
        #endregion //Properties

        #region Methods
        /// <summary>
        /// Determines whether the specified property name contains the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns><c>true</c> if the specified property name contains the property; otherwise, <c>false</c>.</returns>
        public bool Contains(string propertyName)
        {
            // The match is exact and case-sensitive. Stored names are trimmed, but propertyName is
            // compared as passed.
            return this.Properties.Contains(propertyName);
        }
        #endregion //Methods
    }
}
