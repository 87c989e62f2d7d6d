using TeltaTro.MelsaNex.RensaVio;
using TeltaTro.MelsaNex.Interop;

/// <summary>
/// This class is obsolete and will be removed in a future release
/// </summary>
public class LiApiAccountController
{
    /// <summary>
    /// This method will be removed in a future release.
    /// </summary>
    public static void NotifySubscriptionPlanChange()
    {
    }
}
