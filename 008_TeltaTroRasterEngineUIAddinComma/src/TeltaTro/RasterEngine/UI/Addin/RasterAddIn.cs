using System;
using TeltaTro.RasterEngine.OM;
using TeltaTro.RasterEngine.UI.Helpers;

namespace TeltaTro.RasterEngine.UI.Addin
{
    /// <summary>
    /// The raster add-in, loaded by the host from the MapBasic program TeltaTroProRaster.MBX:
    /// MiProAddInBase.Initialize starts it up, which adds the raster tab; the MBX calls it back
    /// (selection changes, help).
    /// </summary>
    public class RasterAddIn : MiProAddInBase
    {
        private AddInRibbon _addInRibbon;

        public override void AddIn_StartUp()
        {
            _addInRibbon = new AddInRibbon(this);
            _addInRibbon.AddRasterTab();

            // The commands now exist and listen: they fill their raster lists from the open tables.
            MiUtility.Instance.OnAddInLoaded(EventArgs.Empty);
        }

        public override void AddIn_ShutDown()
        {
            if (_addInRibbon != null)
            {
                _addInRibbon.CleanUp();
            }
            base.AddIn_ShutDown();
        }

        public override void RasterAddIn_Help()
        {
            Helper.InvokeHelp((int)HelpTopic.HelpChildren);
        }
    }
}
