namespace TeltaTro.MelsaNex.Mws
{
    /// <summary>
    /// The half of the workspace controller that converts the workspace's screen sizes.
    /// </summary>
    public partial class MwsController
    {
        /// <summary>
        /// A size in screen pixels as inches of the display the core draws on.
        /// </summary>
        public MwsPoint ConvertPixelsToInches(MwsPoint x)
        {
            return new MwsPoint(x.X / Module1.GetDisplayPixelsPerInch(true), x.Y / Module1.GetDisplayPixelsPerInch(false));
        }
    }
}
