/*
 * Holds a shared separator string; the private constructor blocks creating instances.
 */
namespace TeltaTro.MelsaNex.MiGeocode
{
    public class GeocodeUtil
    {
        public const string ampersand = " && ";
        
        private GeocodeUtil()
        {
        }
    }
}
