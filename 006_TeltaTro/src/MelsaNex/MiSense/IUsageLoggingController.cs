using System;

namespace TeltaTro.MelsaNex.MiSense
{
    /// <summary>What the usage logging wizard asks of its controller.</summary>
    public interface IUsageLoggingController
    {
        bool ParticipateInUserExperienceProgram { set; }

        string AppDataPath { get; }

        Version TeltaTroVersion { get; }

        IntPtr ParentHwnd { get; }
    }
}
