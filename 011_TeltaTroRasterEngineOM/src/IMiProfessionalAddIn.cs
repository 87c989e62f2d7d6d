using TeltaTro.Types;

namespace TeltaTro.RasterEngine.OM
{
    /// <summary>
    /// TeltaTro Professional AddIn Interface
    /// </summary>
    public interface IMiProfessionalAddIn
    {
        /// <summary>
        /// Called when the add in module is initialized.
        /// </summary>
        void AddIn_StartUp();

        /// <summary>
        /// Initializes the specified TeltaTro Application.
        /// </summary>
        /// <param name="teltaTroApplication">
        /// The TeltaTro Application, it will return an Null object if TeltaTro is not started.
        /// </param>
        /// <param name="mbxname">Name of the MBX</param>
        void Initialize(ITeltaTroPro teltaTroApplication, string mbxname);

        /// <summary>
        /// Called when the Add-in unloads.
        /// </summary>
        void AddIn_ShutDown();

        /// <summary>    Gets or sets the application instance.</summary>
        IMapBasicApplication ThisApplication { get; set; }
    }
}
