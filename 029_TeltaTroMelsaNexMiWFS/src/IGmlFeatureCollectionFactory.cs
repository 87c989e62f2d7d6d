/*
 * Declares a factory that builds a feature collection from GML read through an XmlReader and its
 * stream.
 */
using System.IO;
using System.Xml;

namespace TeltaTro.MelsaNex.MiWFS
{
    public interface IGmlFeatureCollectionFactory
    {
        IFeatureCollection CreateFeatureCollection(XmlReader reader, Stream fileStream, string featureType,
            Columns columns, string columnNamespaceUrl, MiGeometry.CoordSys coordSys, WfsNamespaces wfsNamespaces);
    }
}
