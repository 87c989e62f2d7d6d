namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Specifies the display format for the primary view. 
    /// </summary>
    public enum ItemDisplayPanelType
    {
        /// <summary>
        /// Name, Value pairs containing editiors and a title label. 
        /// </summary>
        Default,
        /// <summary>
        /// A dropdown like control containing the above primary view as
        /// its content. A "..." button normally goes along with this style. 
        /// </summary>
        DropDown,
        /// <summary>
        /// User defined popup control. A "..." button normally goes along with this style. 
        /// </summary>
        Popup,
        /// <summary>
        /// A new Window containing the default primary view.
        /// </summary>
        Window,
        /// <summary>
        /// A completely custom layout.
        /// </summary>
        Extended,
        /// <summary>
        /// Advanced property.
        /// </summary>
        AdvancedProperty,
        /// <summary>
        /// Opens up in a Panel that covers the PropertyGrid like an overlay.
        /// </summary>
        OverlayPanel,
        /// <summary>
        /// A custom layout that contains is split into two rows.
        /// </summary>
        ExtendedTwoRow,
        /// <summary>
        /// A table layout in which each item is a property.
        /// </summary>
        ExtendedTable
    }
}
