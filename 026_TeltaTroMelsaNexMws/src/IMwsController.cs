namespace TeltaTro.MelsaNex.Mws
{
    /// <summary>
    /// Provides access to MWS functionality.
    /// </summary>
    public interface IMwsController
    {
        /// <summary>
        /// ConvertPixelsToInches
        /// </summary>
        /// <param name="x">The point in pixels.</param>
        /// <returns>MwsPoint</returns>
        MwsPoint ConvertPixelsToInches(MwsPoint x);
    }
}
