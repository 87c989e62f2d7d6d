using System;

namespace TeltaTro.MelsaNex.MiWFS
{
    ///<summary>IWfsCapabilities</summary>
    public interface IWfsCapabilities
    {
        ///<summary>Name</summary>
        string Name { get; }
        /// <summary>Title</summary>
        string Title { get; }
        /// <summary>Abstract</summary>
        string Abstract { get; }
        /// <summary>Version</summary>
        Version Version { get; }
        ///<summary>GetCapabilitiesUrl - URL to be used to request GetCapabilities</summary>
        string GetCapabilitiesUrl { get; }
        ///<summary>DescribeFeatureTypeUrl - URL to be used to request DescribeFeatureType</summary>
        string DescribeFeatureTypeUrl { get; }
        ///<summary>GetFeatureUrl - URL to be used to request GetFeature</summary>
        string GetFeatureUrl { get; }
    }
}
