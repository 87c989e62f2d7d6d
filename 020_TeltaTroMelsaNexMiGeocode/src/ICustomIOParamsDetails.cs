/*
 * Describes one custom input or output field a geocoder accepts or returns, by name, description
 * and type.
 */
#pragma warning disable 1591

namespace TeltaTro.MelsaNex.MiGeocode
{
    public interface ICustomIOParamsDetails
    {
        string Name { get; set; }
        string Description { get; set; }
        string Type { get; set; }
    }
}
#pragma warning restore 1591
