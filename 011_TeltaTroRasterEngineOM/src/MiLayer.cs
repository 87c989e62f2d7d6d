namespace TeltaTro.RasterEngine.OM
{
    /// <summary>
    /// Layer class for Layer-related functions.
    /// </summary>
    public class MiLayer : IMiLayer
    {
        /// <summary>
        /// Generalized Constructor for Layers.
        /// </summary>
        /// <param name="layernum">layer which is selected</param>
        /// <param name="layername">layer name</param>
        public MiLayer(int layernum = 1, string layername = null)
        {
            // The defaults give layer 1 with a null name. This differs from the empty name that
            // GetAllLayersInMapperWindow uses for untracked tables.
            LayerNumber = layernum;
            LayerName = layername;
            // New layers always start as visible; visibility is not read from the map window.
            IsVisible = true;
        }

        /// <summary>
        /// Gets or sets IsVisible.
        /// </summary>
        public bool IsVisible { get; set; }

        /// <summary>
        /// Gets or sets LayerNumber.
        /// </summary>
        public int LayerNumber { get; set; }

        /// <summary>
        /// Gets or sets LayerName.
        /// </summary>
        public string LayerName { get; set; }

    }
}
