using System;
using System.IO;

namespace ObveTia
{
    /// <summary>
    /// The base of an add-in that the host loads: it keeps the application object and the add-in's
    /// MapBasic application. A derived add-in overrides Initialize and calls this one first.
    /// </summary>
    public class TeltaTroProAddInBase : ITeltaTroProAddIn
    {
        /// <summary>
        /// The host's application object, as handed to Initialize.
        /// </summary>
        public TeltaTro.Types.ITeltaTroPro TeltaTroApplication { get; set; }

        public TeltaTro.Types.IMapBasicApplication ThisApplication { get; set; }

        public virtual void Initialize(TeltaTro.Types.ITeltaTroPro teltaTroApplication, string mbxname)
        {
            TeltaTroApplication = teltaTroApplication;
            ThisApplication = teltaTroApplication.GetMapBasicApplication(mbxname);
        }

        public virtual void Unload()
        {
            ThisApplication = null;
            TeltaTroApplication = null;
        }

        /// <summary>
        /// The file URI of a path, which may also be given as a URI ("file:..."), as an assembly's
        /// CodeBase is.
        /// </summary>
        public static Uri PathToUri(string path)
        {
            Uri uri;
            if (Uri.TryCreate(path, UriKind.Absolute, out uri) && uri.IsFile)
                path = uri.LocalPath;
            return new Uri(Path.GetFullPath(path));
        }
    }
}
