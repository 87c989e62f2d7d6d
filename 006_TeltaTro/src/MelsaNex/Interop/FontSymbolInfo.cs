using System.Windows.Media;

namespace TeltaTro.MelsaNex.Interop
{
    /// <summary>
    /// Holds font symbol parameters passed between the pro interface and the interop wrappers.
    /// </summary>
    public class FontSymbolInfo
    {
        // Fields
        public string fontFamily;
        public double size;
        public bool italic;
        public bool bold;
        /// <summary>
        /// Color is a WPF struct, so unset colour fields hold default values, never null.
        /// </summary>
        public Color fillColor;
        public double angle;
        /// <summary>
        /// Halo and shadow flags are stored separately from their colours; setting a colour alone
        /// does not turn them on.
        /// </summary>
        public bool halo;
        public Color haloColor;
        public bool shadow;
        public Color shadowColor;
    }
}
