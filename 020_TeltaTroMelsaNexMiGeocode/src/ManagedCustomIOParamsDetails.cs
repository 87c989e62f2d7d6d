/*
 * Plain settable implementation of the custom field description, with no validation.
 */
#pragma warning disable 1591

namespace TeltaTro.MelsaNex.MiGeocode
{
    public class ManagedCustomIOParamsDetails : ICustomIOParamsDetails
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
    }
}
#pragma warning restore 1591
