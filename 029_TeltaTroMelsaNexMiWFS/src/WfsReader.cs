using System;
using System.IO;
using System.Xml;
using TeltaTro.MelsaNex.MiGeometry;

namespace TeltaTro.MelsaNex.MiWFS
{
	/// <summary>
	/// Class to handle reading of a WFS DescribeFeatureType call.  Recieved in GML schema.
	/// </summary>
	public class WfsReader
    {
        /// <summary>
        /// Reads the FeatureResponse element from a GML3 file and instantiates an IFeatureCollection instance based on it.
        /// </summary>
        /// <param name="gmlFileName">The file name of the GML to read</param>
        /// <param name="featureType">The WFS FeatureType name</param>
        /// <param name="columns">An enumerable set of Column objects with one Column instance for each Feature table column</param>
        /// <param name="columnNamespaceUrl"></param>
        /// <param name="coordSys">The coordinate system for the returned data. If the data is in a different coordinate system it will be re-projected to match this coordinate system.</param>
        /// <param name="version"></param>
        /// <returns></returns>
        public IFeatureCollection ReadGetFeature(string gmlFileName, string featureType, Columns columns, string columnNamespaceUrl, CoordSys coordSys, Version version)
        {
            WfsNamespaces nsManager = new WfsNamespaces(version); 
            IFeatureCollection features = null;
            // The stream stays open on success because the feature collection returned reads from
            // it.
            Stream fStream = File.OpenRead(gmlFileName);

            XmlReader reader = new XmlTextReader(fStream) { XmlResolver = null };

            reader.MoveToContent();

            // A server error document is checked for before the FeatureCollection root.
            if (reader.IsStartElement("ServiceExceptionReport", nsManager.OgcUri))
            {
                fStream.Close();
                reader.Close();
                throw new Exception("ServiceExceptionReport");
            }

            // Support dynamic namespaces created for each FeatureType.
            // We read the FeatureType namespace uri which should be same as the URI provider to the FeatureCollection object
            string urnNamespace = reader.NamespaceURI;

            if (!reader.IsStartElement("FeatureCollection", urnNamespace))
            {
                fStream.Close();
                fStream.Dispose();
                reader.Close();
                throw new Exception("GML file does not start with FeatureCollection.");
            }

            reader.MoveToContent();

            // An empty collection returns null, not an empty collection.
            if (reader.IsEmptyElement)
            {
                reader.Skip(); // Then there is no data we need to deal with 
                reader.Close();
                fStream.Close();
            }
            else
            {
                reader.ReadStartElement("FeatureCollection", urnNamespace);

                features = GmlHandlerFactory.CreateFeatureCollection(
                                                reader,
                                                fStream,
                                                featureType,
                                                columns,
                                                columnNamespaceUrl,
                                                coordSys,nsManager);
            }

            return features; 
        }
    }
}
