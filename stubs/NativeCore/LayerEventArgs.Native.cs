// Stand-in for the native core of the application (not in the tree): the half of LayerEventArgs
// that asks the core about the layer. The stand-in core has no maps or layers, so no layer is
// based on a private table.
namespace TeltaTro.MelsaNex
{
    public partial class LayerEventArgs
    {
        private void init()
        {
            _bPrivateTableBased = false;
        }
    }
}
