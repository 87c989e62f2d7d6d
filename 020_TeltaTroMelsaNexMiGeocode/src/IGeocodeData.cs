/*
 * Metadata attached to each exported geocoder, whose Service name the factory uses to find
 * clients.
 */
#pragma warning disable 1591

namespace TeltaTro.MelsaNex.MiGeocode
{
    public interface IGeocodeData
    {
        string Service { get; }
    }
}
#pragma warning restore 1591
