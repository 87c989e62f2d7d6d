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
        TableUpdated,

        // The names the add-in's commands (008) use: a table opened or closed, and the kinds of
        // an object selection (MiObjSelChangeEventArgs.SelectionType): a new one, one added to.
        Open = TableAdded,
        Close = TableRemoved,
        Select = TableAdded,
        AppendSelect = TableUpdated
    }
}
