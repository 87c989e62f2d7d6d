/*
 * GetCapabilities request that settles which protocol versions to ask for and builds the GET URL;
 * it offers no POST URL. The version list comes from the caller, or else from SupportedVersions.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;

namespace TeltaTro.MelsaNex.MiWFS
{
    public class WfsCapabilitiesRequest : WfsRequest
    {
        private static string _supportedVersions;
        private const string _acceptVersionsKey = "ACCEPTVERSIONS";
        protected readonly KeyValuePair<string, string> _acceptVersions;
        
        public WfsCapabilitiesRequest(string url, IntPtr hwndOwner, string acceptVersions, int requestTimeout, int readWriteTimeout)
            : base("GetCapabilities", url, null, hwndOwner, null, requestTimeout, readWriteTimeout)
        {
            try
            {
                acceptVersions = !string.IsNullOrWhiteSpace(acceptVersions) ? acceptVersions : SupportedVersions;

                // Each comma-separated part must parse as a Version; failures of type
                // ArgumentException are rethrown as WfsRequestException.
                List<Version> versions = acceptVersions.Split(',').Select(v => new Version(v)).ToList();

                versions = versions.OrderByDescending(x => x).ToList();

                // Versions are ordered highest first. If any is 2 or later, all are sent as
                // ACCEPTVERSIONS, so "1.1.0,2.0.0" becomes "2.0.0,1.1.0". Otherwise only the
                // highest is sent as VERSION, so "1.0.0,1.1.0" sends 1.1.0. ToString(3) throws
                // ArgumentException for a two-part version such as "1.1".
                _acceptVersions = versions.Any(v => v.Major >= 2)
                    ? new KeyValuePair<string, string>(_acceptVersionsKey, string.Join(",", versions))
                    : new KeyValuePair<string, string>(_versionKey, versions.First().ToString(3));
            }
            catch (ArgumentException e)
            {
                throw new WfsRequestException(e.Message, e);
            }
        }

        public WfsCapabilitiesRequest(string url, IntPtr hwndOwner, IEnumerable<Version> acceptVersions, int requestTimeout, int readWriteTimeout)
            : this(url, hwndOwner, string.Join(",", acceptVersions), requestTimeout, readWriteTimeout)
        {
        }

        public static string SupportedVersions
        {
            get
            {
                // The appSettings section is reloaded on every read, so config edits take effect.
                // A value set in code takes precedence over it, and the built-in list is the last
                // resort.
                ConfigurationManager.RefreshSection("appSettings");

                return _supportedVersions ?? ConfigurationManager.AppSettings["WfsAcceptVersions"] ?? "2.0.0,1.1.0,1.0.0";
            }
            set { _supportedVersions = value; }
        }

        public override string GetUrl
        {
            get
            {
                // Any ACCEPTVERSIONS already present in the url is removed before the request's own is appended.
                var cleanedUrl = CleanUrl(_getUrl, new List<string>() { _acceptVersionsKey });
                var filtersAreAppended = '?' != cleanedUrl.Last();

                return string.Format("{0}{1}{2}&{3}&{4}",
                    cleanedUrl, filtersAreAppended ? "&" : string.Empty,
                    _service.ToKeyValueString(), _request.ToKeyValueString(), _acceptVersions.ToKeyValueString());
            }
        }

        public override string PostUrl => null;
    }
}
