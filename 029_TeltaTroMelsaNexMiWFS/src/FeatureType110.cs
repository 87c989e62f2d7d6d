/*
 * Reads a WFS 1.1.0 FeatureType, taking its default reference system from the DefaultSRS element,
 * or an empty string when absent.
 */
using System.Xml.Linq;

namespace TeltaTro.MelsaNex.MiWFS
{
    public class FeatureType110 : FeatureType
    {
        public FeatureType110(XElement featureType, WfsNamespaceManager nsManager)
            : base(featureType, nsManager)
        {
        }

        public override string DefaultSrs
        {
            get
            {
                return GetElementValue("./DefaultSRS");
            }
        }
    }
}
