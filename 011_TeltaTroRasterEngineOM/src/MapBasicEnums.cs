namespace TeltaTro.RasterEngine.OM
{
    /// <summary>
    /// Codes of MapBasic functions' attributes and values. Where the add-in's MapBasic shows a
    /// code's number (MapperInfo 9 and 17, LayerInfo 1, RasterTableInfo 1, object types 5 and 7)
    /// the member has that number; the host's numbers for the others are not in the tree.
    /// </summary>
    public static class MapBasicEnums
    {
        /// <summary>Object types (ObjectInfo attribute 1).</summary>
        public enum OBJ_INFO_TYPE
        {
            OBJ_TYPE_NULL = 0,
            OBJ_TYPE_POINT = 5,
            OBJ_TYPE_REGION = 7,

            /// <summary>A marker: the point object (the add-in's commands' name).</summary>
            OBJ_INFO_MARKER = OBJ_TYPE_POINT,

            // The kinds of the raster MBX's own selection callbacks (OnObjSelChange): a rectangle
            // drawn on the map, a grid's and a grid image's selection. The MBX is not in the tree.
            OBJ_INFO_RECT = 100,
            GRIDINFO,
            GRIDIMGINFO,
        }

        /// <summary>MapperInfo attributes.</summary>
        public enum MapperInfoTypes
        {
            MISF_MAPPERINFO_LAYERS = 9,
            MISF_MAPPERINFO_PROJECTION = 17,
        }

        /// <summary>LayerInfo attributes.</summary>
        public enum LayerInfoTypes
        {
            MILAYER_INFO_TABLENAME = 1,
            MILAYER_INFO_DISPLAY,
            MILAYER_INFO_TYPE,
        }

        /// <summary>RasterTableInfo attributes.</summary>
        public enum RasterTableInfoTypes
        {
            MIRASTERTABLE_RASTER_PATHNAME = 1,
        }

        /// <summary>StyleAttr attributes of a pen.</summary>
        public enum PEN_STYLE_ATTRIBUTES
        {
            PEN_WIDTH = 1,
            PEN_PATTERN,
            PEN_COLOR,
            PEN_INDEX,
            PEN_INTERLEAVED,
        }

        /// <summary>StyleAttr attributes of a brush.</summary>
        public enum BRUSH_STYLE_ATTRIBUTES
        {
            BRUSH_PATTERN = 1,
            BRUSH_FORECOLOR,
            BRUSH_BACKCOLOR,
        }
    }
}
