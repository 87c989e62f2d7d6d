/*
 * Finds geocoder implementations at runtime with MEF, loading them from the Geocoders folder under
 * the application base directory. The first static access builds one shared instance, whose
 * constructor composes the catalog and fills the Geocoder imports. Callers then pick a client by
 * the Service name in its export metadata, either through GetClient or from the Services
 * dictionary.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;


namespace TeltaTro.MelsaNex.MiGeocode
{
    public class ManagedGeocodeClientFactory
    {
        /// <summary>
        /// Shared instance, created on first access through GeoeocodeClientFactory.
        /// </summary>
        private static ManagedGeocodeClientFactory _managedGeocodeClientFactory;

        /// <summary>
        /// Filled by composition; each entry defers creating its client until Value is read, and
        /// AllowRecomposition permits the imports to be refreshed if the catalog changes.
        /// </summary>
        [ImportMany(AllowRecomposition = true)]
        protected IEnumerable<Lazy<IGeocodeClient, IGeocodeData>> Geocoder;

        protected static ManagedGeocodeClientFactory GeoeocodeClientFactory
        {
            get
            {
                return _managedGeocodeClientFactory ?? (_managedGeocodeClientFactory = new ManagedGeocodeClientFactory());
            }
        }

        public static Dictionary<string, IGeocodeClient> Services
        {
            get
            {
                // Reading each Value creates every client; ToDictionary throws ArgumentException
                // if two exports declare the same Service name.
                return GeoeocodeClientFactory.Geocoder
                            .ToDictionary(geocoder => geocoder.Metadata.Service, geocoder => geocoder.Value);
            }
        }

        protected Dictionary<string, IGeocodeClient> GeocodeClients = new Dictionary<string, IGeocodeClient>();

        protected ManagedGeocodeClientFactory()
        {
            // The catalog reads the assemblies in the Geocoders subfolder, for example a base
            // directory of C:\App gives C:\App\Geocoders.
            var catalog = new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory + @"\Geocoders");
            var container = new CompositionContainer(catalog);
            // Satisfies the ImportMany field on this instance; this must run before Geocoder is
            // read.
            AttributedModelServices.ComposeParts(container, this);
        }

        public static IGeocodeClient GetClient(string serviceName)
        {
            IGeocodeClient client = null;
            // Every export whose Service matches is visited, so with duplicates the last one wins,
            // and no match returns null.
            foreach (var geocoder in GeoeocodeClientFactory.Geocoder.Where(geocoder => geocoder.Metadata.Service == serviceName))
            {
                client = geocoder.Value;
            }

            return client;
        }
    }
}
#pragma warning restore 1591
