/*
 * Reads a GML GetFeature result from a file. Arguments are checked first, then a WfsReader is
 * created by reflection, and its ReadGetFeature builds the feature collection. GetCapabilities
 * returns null for every URL.
 */
using System;
using System.Reflection;
using System.Web;
using TeltaTro.MelsaNex.MiGeometry;
using System.Web.Configuration;

namespace TeltaTro.MelsaNex.MiWFS
{
    public class MiWfsClient
    {
        private MiWfsClient()
        {
        }

        public static IWfsCapabilities GetCapabilities(string url)
        {
            return null;
        }

        public static IFeatureCollection GetFeature(string gmlFileName, string featureType, Columns columns, string columnNamespaceUrl,
            CoordSys coordSys, Version version)
        {
            return HandleGetFeatureResponse(gmlFileName, featureType, columns, columnNamespaceUrl, coordSys, version);
        }

        private static IFeatureCollection HandleGetFeatureResponse(string gmlFileName, string featureType, Columns columns, string columnNamespaceUrl,
            CoordSys coordSys, Version version)
        {
            // A null or empty file name or feature type, or a null column set, throws
            // ArgumentNullException; the other arguments are passed on unchecked.
            if (string.IsNullOrEmpty(gmlFileName)) throw new ArgumentNullException("gmlFileName");
            if (string.IsNullOrEmpty(featureType)) throw new ArgumentNullException("featureType");
            if (columns == null) throw new ArgumentNullException("columns");

            return ReadGetFeature(gmlFileName, featureType, columns, columnNamespaceUrl, coordSys, version);
        }

        private static IFeatureCollection ReadGetFeature(string gmlFileName, string featureType, Columns columns,
            string columnNamespaceUrl, CoordSys coordSys, Version version)
        {
            var typeName = ("TeltaTro.MiPro.MiWFS.WfsReader");
            // Type.GetType with no assembly part searches only the calling assembly and the core
            // library. When nothing is found, the WfsReader type compiled here is used.
            var theType = Type.GetType(typeName) ?? typeof(WfsReader);

            // The type must have a public parameterless constructor, otherwise ArgumentException
            // is thrown; a found type that is not a WfsReader fails the cast.
            var dynamicConstructor = theType.GetConstructor(Type.EmptyTypes);
            if (dynamicConstructor == null)
            {
                throw new ArgumentException("constructorInfo");
            }
            var constructed = dynamicConstructor.Invoke(null);
            
            var wfsReader = (WfsReader) constructed;
            
            if (wfsReader == null)
            {
                throw new ArgumentException("wfsReader");
            }

            return wfsReader.ReadGetFeature(gmlFileName, featureType,columns, columnNamespaceUrl, coordSys, version);
        }
    }
}
