namespace TeltaTro.RasterEngine.UI.Models
{
    using System.Collections.Generic;
    using TeltaTro.RasterEngine.Common;

    /// <summary>
    /// An open table as the raster panels list it: its file, its alias and, once read, the types of
    /// its raster fields.
    /// </summary>
    public class RasterItem
    {
        public RasterItem(string rasterItemFullName, string rasterItemAlias, string description)
        {
            RasterItemFullName = rasterItemFullName;
            RasterItemAlias = rasterItemAlias;
            Description = description;
            FieldTypes = new Dictionary<int, RasterFieldType>();
        }

        /// <summary>The raster file (a raster image) or the table file.</summary>
        public string RasterItemFullName { get; private set; }

        public string RasterItemAlias { get; private set; }

        public string Description { get; private set; }

        public RasterItemType RasterImageType { get; set; }

        /// <summary>The type of each field of the raster, by field index, as read from the raster.</summary>
        public IDictionary<int, RasterFieldType> FieldTypes { get; private set; }

        public IDictionary<int, RasterFieldType> GetRasterItemFieldTypes()
        {
            return FieldTypes;
        }

        /// <summary>The type of the field at the index; null when the raster has no such field (or was not read).</summary>
        public RasterFieldType? GetRasterItemFieldType(int fieldIndex)
        {
            RasterFieldType fieldType;
            return FieldTypes.TryGetValue(fieldIndex, out fieldType) ? fieldType : (RasterFieldType?)null;
        }
    }
}
