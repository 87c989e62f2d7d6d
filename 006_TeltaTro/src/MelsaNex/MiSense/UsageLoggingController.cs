using System;
using TeltaTro.MelsaNex.Interop;

namespace TeltaTro.MelsaNex.MiSense
{
  /// <summary>
  /// Class responsible for managing the UsageLoggingWizard
  /// </summary>
  public class UsageLoggingController : IUsageLoggingController
  {
    private string _appDataPath;
    private Version _teltaTroVersion;

    /// <summary>
    /// Is participation in the UEP and hence the wizard mandated (or does the user have a choice)
    /// </summary>
    public static bool RequireParticipation
    {
        get
        {
            // Participation is forced for release and test-release builds, when the usage system
            // is not used, or when the product is not activated.
            return (Revision.eBuildPurpose.Release == ApplyRevision.BuildPurpose ||
                      Revision.eBuildPurpose.TestRelease == ApplyRevision.BuildPurpose ||
                    !ApplyRevision.AppdUseUsSystem ||
                    !NativeMethods.IsProActivated()
                    );
        }
    }

    /// <summary>
    /// True if the user has opted in to the program
    /// </summary>
    public virtual bool ParticipateInUserExperienceProgram
    {
      set
      {
        // When participation is required, the user's choice is ignored and the stored setting is
        // left unchanged.
        if (!RequireParticipation)
          InteropUtility.ParticipateInUserExperienceProgram = value;
      }
    }

    /// <summary>
    /// The file location for app data
    /// </summary>
    public virtual string AppDataPath
    {
      get { return _appDataPath; }
    }

    /// <summary>
    /// The Teltatro version
    /// </summary>
    public virtual Version TeltaTroVersion
    {
      get { return _teltaTroVersion; }
    }

    /// <summary>
    /// The parent window
    /// </summary>
    public virtual unsafe IntPtr ParentHwnd
    {
      get  {
        // Wraps the native application window handle for use as a dialog owner.
        return new IntPtr((void*)InteropUtility.GetApplicationHWND());
      }
    }
  }
}
