/*
 * Copies its own assembly into a Geocoders folder under the base directory and checks that
 * ManagedGeocodeClientFactory returns the MEF-exported TestGeocoder for the matching Service
 * metadata value, and null for any other name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using TeltaTro.MelsaNex.MiGeocode;
using Xunit;

namespace Tests.MiGeocode
{
    // A geocoder plug-in as a host would ship one: this test assembly, copied into the Geocoders folder.
    [Export(typeof(IGeocodeClient))]
    [ExportMetadata("Service", "TestGeocoder")]
    public class TestGeocoder : IGeocodeClient
    {
        /// <summary>
        /// The members return null; only the type and the export metadata matter to the lookup.
        /// </summary>
        public IEnumerable<IGeocodeResponse> Geocode(IServerInfo s, IGeocodeRequest r, IGeocodeConstraints c) { return null; }
        public IEnumerable<IGeocodeResponse> Geocode(IServerInfo s, IEnumerable<IGeocodeRequest> r, IGeocodeConstraints c) { return null; }
        public IEnumerable<IGeocodeCapabilities> GetCapabilities(IServerInfo s, out string v, ref Dictionary<int, bool> t) { v = null; return null; }
    }

    public class ManagedGeocodeClientFactoryTests
    {
        [Fact]
        public void FindsThePluginInTheGeocodersFolderByServiceName()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Geocoders");
            Directory.CreateDirectory(folder);
            // Overwriting lets reruns copy over a file left from an earlier run.
            File.Copy(typeof(TestGeocoder).Assembly.Location, Path.Combine(folder, "TestGeocoder.dll"), true);

            Assert.IsType<TestGeocoder>(ManagedGeocodeClientFactory.GetClient("TestGeocoder"));
            // A service name that no export declares gives null rather than an exception.
            Assert.Null(ManagedGeocodeClientFactory.GetClient("OtherGeocoder"));
        }
    }
}
