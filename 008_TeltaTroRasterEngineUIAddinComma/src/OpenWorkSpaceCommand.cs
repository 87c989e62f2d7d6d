using TeltaTro.RasterEngine.OM;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class OpenWorkSpaceCommand : RelayCommand
    {
        public OpenWorkSpaceCommand()
            : base(r =>
            {
                // Runs the host's own menu command through MapBasic instead of opening the
                // workspace directly.
                MiMapBasicUtility.ExecuteMapBasicCommand("run menu command 108");
            })
        {
        }
    }
}
