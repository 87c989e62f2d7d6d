/*
 * Declares what a geocode view exposes to its controller: DPI scale factors, size, shown results,
 * controller link and a write-only best-view switch.
 */
using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.MiBingGeocode
{
    public interface IBgView
    {
        double HorizontalScaleFactor { get; }
        double VerticalScaleFactor { get; }
        double Width { get; set; }
        double Height { get; set; }
        BgViewInfo ViewInfo { get; set; }
        IBgController BgController { get; set; }
        bool BestView { set; }
    }
}
