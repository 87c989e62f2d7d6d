using TeltaTro.MelsaNex.RensaVio.Properties;
using System;
using TeltaTro.MelsaNex.micm;

#pragma warning disable CS0618 // Type or member is obsolete
namespace TeltaTro.MelsaNex.RensaVio
{
    /// <summary>
    /// Factory for creating Location Intelligence Cloud API Requests
    /// </summary>
    public class LiApiGeocodeRequestFactory : JsonRequestFactory
    {
        /// <summary>
        /// The constructor suitable for a POST request.
        /// </summary>
        /// <param name="jsonObj">The JSON object that contains the locations to geocode.</param>
        /// <param name="requestTimeout">The request timeout.</param>
        /// <param name="readTimeout">The read timeout.</param>
        /// <param name="requestUri">The geocoding service URI.</param>
        public LiApiGeocodeRequestFactory(object jsonObj, int requestTimeout, int readTimeout, Uri requestUri) 
            : base(requestUri, jsonObj, requestTimeout, readTimeout, new LiApiUserTokenAuthenticationHandler())
        {
        }

        /// <summary>
        /// This method accepts an API geocode URI, where both basic and premium are allowed.
        /// </summary>
        /// <param name="jsonObj">The JSON object that contains the locations to geocode.</param>
        /// <param name="requestUri">The geocoding service URI.</param>
        public LiApiGeocodeRequestFactory(object jsonObj, Uri requestUri)
            : base(requestUri, jsonObj, new LiApiUserTokenAuthenticationHandler())
        {
        }

        /// <summary>
        /// Determines the service level that this geocoding request will be made with.
        /// </summary>
        public enum ServiceLevel
        {
            /// <summary>
            /// Basic service level.
            /// </summary>
            Basic,
            /// <summary>
            /// Premium service level.
            /// </summary>
            Premium
        };

        /// <summary>
        /// The constructor suitable for a POST request.
        /// </summary>
        /// <param name="jsonObj">The JSON object that contains the locations to geocode.</param>
        /// <param name="serviceLevel">The corresponding service level will be made for the geocoding request.</param>
        public LiApiGeocodeRequestFactory(object jsonObj, ServiceLevel serviceLevel = ServiceLevel.Basic) : 
            base(serviceLevel == ServiceLevel.Basic ? LiApiUris.GeocodeBasicUri : LiApiUris.GeocodePremiumUri,
                jsonObj, new LiApiUserTokenAuthenticationHandler())
        {
        }

        /// <summary>
        /// The constructor suitable for a POST request.
        /// </summary>
        /// <param name="jsonObj">The JSON object that contains the locations to geocode.</param>
        /// <param name="requestTimeout">The request timeout.</param>
        /// <param name="readTimeout">The read timeout.</param>
        /// <param name="serviceLevel">The corresponding service level will be made for the geocoding request.</param>
        public LiApiGeocodeRequestFactory(object jsonObj, int requestTimeout, int readTimeout,
            ServiceLevel serviceLevel = ServiceLevel.Basic)
            : base(serviceLevel == ServiceLevel.Basic ? LiApiUris.GeocodeBasicUri : LiApiUris.GeocodePremiumUri,
                jsonObj, requestTimeout, readTimeout, new LiApiUserTokenAuthenticationHandler())
        {
        }
    }
}
