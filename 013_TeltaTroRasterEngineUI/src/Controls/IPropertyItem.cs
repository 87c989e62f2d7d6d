namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Contains all the properties that are common to PropertyGridItem and CategoryItem.
    /// </summary>
    public interface IPropertyItem
    {
        /// <summary>
        /// Gets the name of the property as displayed in the property grid.
        /// </summary>
        string PropertyName { get; }
        /// <summary>
        /// Gets the description for the property.
        /// </summary>
        string PropertyDescription { get; }
        /// <summary>
        /// Gets the category to which this item belongs.
        /// </summary>
        string PropertyCategory { get; }
        /// <summary>
        /// Gets the parent this item belongs.
        /// </summary>
        IPropertyItem ParentItem { get; }
        /// <summary>
        /// Gets the type of this property. 
        /// </summary>
        System.Type PropertyType { get; }
        /// <summary>
        /// Returns if the property is read-only.
        /// </summary>
        bool IsReadOnly { get; }
        /// <summary>
        /// Returns if the property will the expander allowing user to drill-down into the property. 
        /// </summary>
        bool IsExpandable { get; }
        /// <summary>
        /// Returns if the property is an array. 
        /// </summary>
        bool IsArray { get; }
        /// <summary>
        /// Returns if the property is hidden for display. 
        /// </summary>
        bool IsHidden { get; }
        /// <summary>
        /// Returns if the property has child items. 
        /// </summary>
        bool HasChildren { get; }
        /// <summary>
        /// Gets the name of the property.
        /// </summary>
        string PropertyId { get; }
        /// <summary>
        /// Represents an Error Message from the datasource.
        /// </summary>
        string ErrorMessage { get; }
    }

}
