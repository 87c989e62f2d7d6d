namespace TeltaTro.RasterEngine.OM
{
    /// <summary>Event type.</summary>
    public enum TableActionType
    {
        /// <summary>Table associated with event was removed. </summary>
        TableRemoved,

        /// <summary>Table associated with event was added. </summary>
        TableAdded,

        /// <summary>Table associated with event was updated. </summary>
        TableUpdated
    }
}
