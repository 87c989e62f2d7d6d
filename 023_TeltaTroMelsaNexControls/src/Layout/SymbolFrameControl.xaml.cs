/*
 * Implements IFrame explicitly by forwarding each of its three members to the control's own
 * UniqueFrameId, NormalZIndex and HostingDesignerItem, so frame code and the control read and
 * write the same values.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// Interaction logic for SymbolFrameControl.xaml
    /// </summary>
    public partial class SymbolFrameControl : IFrame
    {
        string IFrame.UniqueFrameId
        {
            get
            {
                return UniqueFrameId;
            }
        }

        int IFrame.NormalZIndex
        {
            get
            {
                return NormalZIndex;
            }
            set
            {
                NormalZIndex = value;
            }
        }

        DesignerItem IFrame.HostingDesignerItem
        {
            get
            {
                return HostingDesignerItem;
            }
            // A non-null item set here is what Resize later sizes, copying SymbolWidth and
            // SymbolHeight onto it.
            set
            {
                HostingDesignerItem = value;
            }
        }
    }
}
