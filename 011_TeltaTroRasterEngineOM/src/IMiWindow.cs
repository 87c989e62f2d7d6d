namespace TeltaTro.RasterEngine.OM
{
    using TeltaTro.Types;

    /// <summary>
    /// Window Interface
    /// </summary>
    public interface IMiWindow : IWindowInfo
    {
        /// <summary>Window Name</summary>
        string WindowName { get; set; }

        /// <summary>Document opened in the associated Window.</summary>
        string WindowDocumentName { get; set; }

        /// <summary>Gets or sets the Raster AddIn Window Type.</summary>
        RasterAddInWindowType AddInWindowType { get; set; }

        /// <summary>Is Window is Active </summary>
        bool IsActive { get; set; }
    }
}
