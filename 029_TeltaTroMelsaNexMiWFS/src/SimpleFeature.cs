/*
 * Feature that pairs metadata with an attribute set built from the metadata's columns. The columns
 * constructor wraps them in new metadata, null metadata throws, and the interface members return
 * these same objects.
 */
using System;

namespace TeltaTro.MelsaNex.MiWFS
{
    public class SimpleFeature : IFeature
    {
        private readonly SimpleFeatureMetadata _featureMetadata;

        public SimpleFeature(IColumns columns) : this(new SimpleFeatureMetadata(columns))
        {
        }

        public SimpleFeature(SimpleFeatureMetadata meta)
        {
            if (meta == null)
            {
                throw new ArgumentNullException("meta");
            }

            _featureMetadata = meta;
            Attributes = new AttributeValues(meta.Columns);
        }

        public SimpleFeatureMetadata Metadata => _featureMetadata;

        IFeatureMetadata IFeature.Metadata => _featureMetadata;

        public AttributeValues Attributes { get; }
        IAttributeValues IFeature.Attributes => Attributes;
    }
}
