// A copy of the members of DialogControllers (MelsaNex/Controllers/DialogControllers.cs) that the
// built files call, while that file is not built: it needs the layer control and table list
// controllers (LcController, TlvController). Delete this file when DialogControllers.cs comes in.
namespace TeltaTro.MelsaNex.Controllers
{
    public class DialogControllers
    {
        public static BgController BgController;
        public static LibraryServiceController LibraryServiceController;
        public static bool bBgStarted = false;
    }
}
