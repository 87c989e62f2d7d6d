/*
 * Contract each pluggable geocoder implements: it geocodes one or many requests against a server
 * under shared constraints, and reports the server's capabilities. Every call takes the server
 * connection details, so an implementation need not hold server state between calls.
 */
#pragma warning disable 1591
using System.Collections.Generic;

namespace TeltaTro.MelsaNex.MiGeocode
{
    public interface IGeocodeClient
    {
        /// <summary>
        /// Returns a sequence rather than one response, so a single request can yield several
        /// candidates, bounded by MaxCandidates in the constraints.
        /// </summary>
        IEnumerable<IGeocodeResponse> Geocode(IServerInfo geocodeServerInfo, IGeocodeRequest geocodeRequest, IGeocodeConstraints constraints);

        /// <summary>
        /// Overload for multiple geocode requests for one call
        /// </summary>
        IEnumerable<IGeocodeResponse> Geocode(IServerInfo geocodeServerInfo, IEnumerable<IGeocodeRequest> geocodeRequests,
                                              IGeocodeConstraints constraints);

        /// <summary>
        /// Retrieves server capabilities
        /// </summary>
        IEnumerable<IGeocodeCapabilities> GetCapabilities(IServerInfo geocodeServerInfo, out string coreVersion, ref Dictionary<int,bool> supportedGeocodeTypes);
    }
}
#pragma warning restore 1591
