using System;
using TeltaTro;
namespace TeltaTro.Application
{
  /// <summary>
  /// Enables the GUI to access revision information from the MelmeMex base.
  /// </summary>
  public class RevisionInformation
  {
    /// <summary>
    /// The Revision number of this build, in String form.
    /// </summary>
    public unsafe static string RevisionNumber
    {
      get
      {
        // Every property copies a native null-terminated UTF-16 buffer into a new managed string
        // on each read.
        char* cbuff = Revision.GetSourceRevision();
        string strRv = new String(cbuff);
        return strRv;
      }
    }

    /// <summary>
    /// The Subversion repository that this build comes from.
    /// </summary>
    public unsafe static string SvnRepositoryUrl
    {
      get
      {
        char* cbuff = Revision.GetSvnRepositoryUrl();
        string strSvnRepo = new String(cbuff);

        return strSvnRepo;
      }
    }

    /// <summary>
    /// The username of whoever compiled this build.
    /// </summary>
    public unsafe static string UserName
    {
      get
      {
        char* cbuff = Revision.GetUserName();
        string strUn = new String(cbuff);

        return strUn;
      }
    }

    /// <summary>
    /// The Computer on which this build was compiled.
    /// </summary>
    public unsafe static string ComputerName
    {
      get
      {
        char* cbuff = Revision.GetComputerName();
        string strCn = new String(cbuff);

        return strCn;
      }
    }

    /// <summary>
    /// Date and time of build compilation.
    /// </summary>
    public unsafe static string BuildDate
    {
      get
      {
        char* cbuff = Revision.GetBuildDate();
        string strBd = new String(cbuff);

        return strBd;
      }
    }

    /// <summary>
    /// Is this DebugDev build
    /// </summary>
    public unsafe static string BuildType
    {
      get
      {
        char* cbuff = Revision.GetBuildType();
        string strBr = new String(cbuff);

        return strBr;
      }
    }

    /// <summary>
    /// The branch this version of TeltaTro Pro came from.
    /// </summary>
    public unsafe static string Branch
    {
      get
      {
        char* cbuff = Revision.GetBranch();
        string strBr = new String(cbuff);

        return strBr;
      }
    }

    /// <summary>
    /// The version ID of this version of TeltaTro Pro.
    /// </summary>
    public unsafe static string BuildVersionID
    {
        get
        {
            char* cbuff = Revision.GetBuildVersionID();
            string strID = new String(cbuff);

            return strID;
        }
    }

    /// <summary>
    /// Show build version
    /// </summary>
    public static bool ShowBuildVersion
    {
        get
        {
            // Read from native code on each access; nothing is cached here.
            return Revision.ShouldDisplayBuildVersion();
        }
    }



  }
}
