/*
 * A command that ignores its parameter and, when invoked, sends the fixed string "run menu command
 * 108" through MiMapBasicUtility.ExecuteMapBasicCommand.
 */
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.Addin.Commands
{
    public class OpenWorkSpaceCommand : RelayCommand
    {
        public OpenWorkSpaceCommand()
            : base(r =>
            {
                MiMapBasicUtility.ExecuteMapBasicCommand("run menu command 108");
            })
        {
        }
    }
}
