// Stand-in for the GIS4Mobile library's sync log (not served): the theme a sync run is for.
namespace GIS4Mobile
{
    public class SyncLog
    {
        public string Theme;
    }
}
