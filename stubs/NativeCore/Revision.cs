// Stand-in for the native core of the application (not in the tree): its build information and
// activation state. The stand-in is no activated product: IsProActivated refuses, always.

/// <summary>The core's build information (RevisionInformation reads it).</summary>
public static class Revision
{
    public enum eBuildPurpose
    {
        Release,
        TestRelease,
    }

    public static unsafe char* GetSourceRevision() { return Module1.NativeText(string.Empty); }
    public static unsafe char* GetSvnRepositoryUrl() { return Module1.NativeText(string.Empty); }
    public static unsafe char* GetUserName() { return Module1.NativeText(string.Empty); }
    public static unsafe char* GetComputerName() { return Module1.NativeText(string.Empty); }
    public static unsafe char* GetBuildDate() { return Module1.NativeText(string.Empty); }
    public static unsafe char* GetBuildType() { return Module1.NativeText(string.Empty); }
    public static unsafe char* GetBranch() { return Module1.NativeText(string.Empty); }
    public static unsafe char* GetBuildVersionID() { return Module1.NativeText(string.Empty); }
    public static bool ShouldDisplayBuildVersion() { return false; }
}

/// <summary>How the core was built.</summary>
public static class ApplyRevision
{
    public static Revision.eBuildPurpose BuildPurpose { get { return Revision.eBuildPurpose.Release; } }

    /// <summary>Whether the core has a usage system to log to: the stand-in has none.</summary>
    public static bool AppdUseUsSystem { get { return false; } }
}

/// <summary>The core's licence state.</summary>
public static partial class NativeMethods
{
    /// <summary>Product activation: the stand-in is never activated.</summary>
    public static bool IsProActivated() { return false; }
}
