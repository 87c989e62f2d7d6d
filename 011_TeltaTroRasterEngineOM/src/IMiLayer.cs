namespace TeltaTro.RasterEngine.OM
{
    /// <summary>The Interface IMiLayer</summary>
    public interface IMiLayer
    {
        /// <summary>The LayerNumber
        /// Layer Number is a index number. It will change if you add or remove an UTILITY.LayerInfo in a Map</summary>
        int LayerNumber { get; set; }

        /// <summary>The LayerName
        /// UTILITY.LayerInfo Name is the same as the Table Alias</summary>
        string LayerName { get; set; }
    }
}
