using TeltaTro.RasterEngine.OM;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class OpenTableCommand : RelayCommand
    {
        public OpenTableCommand()
            : base(r =>
            {
                // Runs the host's own menu command through MapBasic instead of opening the table
                // directly.
                MiMapBasicUtility.ExecuteMapBasicCommand("run menu command 102");
            })
        {
        }
    }
}
