using System.Collections.ObjectModel;
using TeltaTro.MelsaNex.Collections;
using TeltaTro.MelsaNex.MiBingGeocode;

namespace TeltaTro.MelsaNex.Controllers
{
    /// <summary>
    /// Controller behind the geocode panel. The view forwards searches, list selection, zoom type,
    /// double click and help to it.
    /// </summary>
    public interface IBgController
    {
        MiLocation CurrentLocation { get; set; }
        string CurrentAddress { get; }
        string Lang { get; set; }
        BgViewInfo ViewInfo { get; }
        IBgView BgView { get; }

        ViewType Type { set; }
        BgViewInfo OnFindLocation(string findLocation);
        void OnDoubleClick();
        void ShowHelp();
        void Reset();
        ObservableCollection<string> GetHistoryRequests(string address);
    }

    /// <summary>
    /// PreserveScale zooms to a place at the current scale; BestView zooms to its best view.
    /// ExactView is 006's name for PreserveScale.
    /// </summary>
    public enum ViewType { PreserveScale, BestView, ExactView = PreserveScale };
}
