namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Represents the interface for the datafilter implemenation. 
    /// </summary>
    public interface IDataFilter 
    {
        /// <summary>
        /// Implementations receive the selected object and the item being considered, and report
        /// their result through args.
        /// </summary>
        void Filter(object selectedObject, IPropertyItem item,
                                 DataFilterEventArgs args);
    }
}
