/*
 * Maps a WFS version to the namespace URIs bound to the wfs, gml, ogc and ows prefixes. Exactly
 * 2.0.0 selects the 2.0 set, and any other version selects the older set.
 */
using System;

namespace TeltaTro.MelsaNex.MiWFS
{
    public class WfsNamespaces {
        private const string _wfsUri = "http://www.opengis.net/wfs";
        private const string _wfsUri200 = "http://www.opengis.net/wfs/2.0";
        private const string _gmlUri = "http://www.opengis.net/gml";
        private const string _gmlUri200 = "http://www.opengis.net/gml/3.2";
        private const string _ogcUri = "http://www.opengis.net/ogc";
        private const string _ogcUri200 = "http://www.opengis.net/fes/2.0";
        private const string _owsUri = "http://www.opengis.net/ows";
        private const string _owsUri200 = "http://www.opengis.net/ows/1.1";

        private readonly Version _version;
        private readonly Version _wfs200 = new Version(2, 0, 0);

		public WfsNamespaces(Version version)
        {
            _version = version;
        }

        /// <summary>
        /// Version equality compares every component that is set. A version parsed from "2.0" has
        /// no build number, so it does not equal 2.0.0 and gets the older URIs, as does a null
        /// version.
        /// </summary>
        public String WfsUri { get { return _version == _wfs200 ? _wfsUri200 : _wfsUri; } }
        public String GmlUri { get { return _version == _wfs200 ? _gmlUri200 : _gmlUri; } }
        public String OgcUri { get { return _version == _wfs200 ? _ogcUri200 : _ogcUri; } }
        public String OwsUri { get { return _version == _wfs200 ? _owsUri200 : _owsUri; } }
    }
}
