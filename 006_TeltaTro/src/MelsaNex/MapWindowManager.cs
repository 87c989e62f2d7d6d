namespace TeltaTro.MelsaNex
{
    /// <summary>The core's map windows by the ids MapBasic knows them by.</summary>
    public static class MapWindowManager
    {
        public static long WindowIDFromMapBasicWindowID(int mapBasicWindowId)
        {
            return Module1.WindowIDFromMapBasicWindowID(mapBasicWindowId);
        }
    }
}
