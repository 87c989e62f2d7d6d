/*
 * Reads a WFS 2.0.0 FeatureType; unlike the 1.1.0 reader, DefaultSrs comes from the DefaultCRS
 * element, empty when that element is absent.
 */
using System.Xml.Linq;

namespace TeltaTro.MelsaNex.MiWFS
{
    public class FeatureType200 : FeatureType
    {
        public FeatureType200(XElement featureType, WfsNamespaceManager nsManager)
            : base(featureType, nsManager)
        {
        }

        public override string DefaultSrs
        {
            get
            {
                return GetElementValue("./DefaultCRS");
            }
        }
    }
}
