/*
 * Static entry point that builds a GML feature collection by passing every argument unchanged to
 * an internal factory, which constructs an MiGmlFeatureCollection.
 */
using System.IO;
using System.Xml;
using TeltaTro.MelsaNex.MiGeometry;

namespace TeltaTro.MelsaNex.MiWFS
{
    public static class GmlHandlerFactory
	{
		public static IFeatureCollection CreateFeatureCollection(XmlReader reader, Stream fileStream, string featureType, 
			Columns columns, string columnNamespaceUrl, CoordSys coordSys, WfsNamespaces wfsNamespaces)
		{
			var factory = new MiGmlFeatureCollectionFactory();
			return factory.CreateFeatureCollection(reader, fileStream, featureType, columns, columnNamespaceUrl, coordSys, 
				wfsNamespaces);
		}
	}

    internal class MiGmlFeatureCollectionFactory : IGmlFeatureCollectionFactory
    {
        public IFeatureCollection CreateFeatureCollection(XmlReader reader, Stream fileStream, string featureType,
            Columns columns, string columnNamespaceUrl, CoordSys coordSys, WfsNamespaces wfsNamespaces)
        {
            // The constructor only indexes columns; nothing is read from the XML until the
            // enumerator is first requested.
            return new MiGmlFeatureCollection(reader, fileStream, featureType, columns, columnNamespaceUrl, coordSys, wfsNamespaces);
        }
    }
}
