namespace TeltaTroPro
{
    /// <summary>A tool registered with the core, as ICoreController.GetRegisteredTools lists it.</summary>
    public class RegisteredToolInfo
    {
    }
}
