namespace ObveTia
{
    /// <summary>
    /// An interface that is required to create a TeltaTro Pro add-in.
    /// Implement this interface to compile your code as a .NET Class Library (.dll), then rename the file
    /// extension to .mbx to trigger special behavior in TeltaTro Pro.  For more information, see:
    /// http://help.teltatro.com/online_help/TeltaTroPro_1000_SDK/PROUD-M_2365.htm.
    /// </summary>
    public interface ITeltaTroProAddIn
    {
        /// <summary>
        /// Initializes the specified map information application.
        /// </summary>
        /// <param name="teltaTroApplication">The map information application.</param>
        /// <param name="mbxname">The mbx filename</param>

        void Initialize(TeltaTro.Types.ITeltaTroPro teltaTroApplication, string mbxname);

        /// <summary>
        /// Called when TeltaTro Pro unloads the add-in, and used to release what Initialize set up.
        /// </summary>
        void Unload();

        /// <summary>
        /// Gets or sets the TeltaTro Pro application object.
        /// </summary>
        /// <value>
        /// TeltaTro Pro application object.
        /// </value>
        TeltaTro.Types.IMapBasicApplication ThisApplication { get; set; }

    }
}
