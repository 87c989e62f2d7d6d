using TeltaTro.Types;
using System;
using System.Collections.Generic;
using System.Windows;

namespace TeltaTro.RasterEngine.OM
{
    /// <summary>
    /// Event Arguments for Table Changed event.
    /// </summary>
    public class TableActionEventAgrs : EventArgs
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="table"></param>
        /// <param name="actionType"></param>
        public TableActionEventAgrs(IMiTable table, TableActionType actionType)
        {
            ActionType = actionType;
            Table = table;
        }

        /// <summary>
        /// Table Action Type .
        /// </summary>
        public TableActionType ActionType { get; private set; }

        /// <summary>
        /// Event that contains the Table Data.
        /// </summary>
        public IMiTable Table { get; private set; }

    }

    /// <summary>
    /// Event Arguments for MDI Form events.
    /// </summary>
    public class HelpEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets Help Topic ID.
        /// </summary>
        public int HelpTopicId { get; set; }
    }

    /// <summary>
    /// TeltaTro Object Selection Change Event.
    /// </summary>
    public class MiObjSelChangeEventArgs : EventArgs
    {
        private readonly int _selectionType;

        private readonly List<string> _rasterLayerPaths;

        private readonly List<Point> _points;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="selectionType"> Type of Event.</param>
        public MiObjSelChangeEventArgs(int selectionType)
        {
            // Object indexes start at 1, matching the one-based numbering used for layers.
            SelectedObjIndex = 1;
            _points = new List<Point>();
            _rasterLayerPaths = new List<string>();
            // The object type starts as null and is set by the code that raises the event once the
            // selection is known.
            ObjectType = MapBasicEnums.OBJ_INFO_TYPE.OBJ_TYPE_NULL;
            _selectionType = selectionType;
        }

        /// <summary>
        /// Gets Selection type.
        /// </summary>
        public TableActionType SelectionType
        {
            // Maps the raw selection code: 0 gives TableRemoved, 2 gives TableUpdated, and any
            // other value, including unknown codes, gives TableAdded.
            get
            {
                var selectionType = TableActionType.TableAdded;
                if (_selectionType == 0)
                    selectionType = TableActionType.TableRemoved;
                if (_selectionType == 2)
                    selectionType = TableActionType.TableUpdated;
                return selectionType;
            }

        }

        /// <summary>
        /// Visible Raster Layers.
        /// </summary>
        public List<string> VisibleRasterLayers
        {
            // Returns the same list instance, so callers fill it in place; it is never null.
            get { return _rasterLayerPaths; }
        }

        /// <summary>
        /// Object Attributes.
        /// </summary>
        public List<Point> Points
        {
            get { return _points; }
        }

        /// <summary>
        /// Selected Object Type.
        /// </summary>
        public MapBasicEnums.OBJ_INFO_TYPE ObjectType { get; set; }

        /// <summary>
        /// Gets or sets Selected Object Index.
        /// </summary>
        public int SelectedObjIndex { get; set; }
    }

    /// <summary>
    /// Object Selection Change Event.
    /// </summary>
    public class MiObjectSelectionChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public MiObjectSelectionChangeEventArgs(string filename, string windowId, string rowId)
        {
            // The window id is kept as text but the row id must parse as an integer. Empty, null
            // or non-numeric text throws here.
            WindowId = windowId;
            RowId = Int32.Parse(rowId);
            ImageFileName = filename;
            // The id is the window id text followed directly by the row id, with no separator. For
            // example, window "12" and row 3 give "123", the same as window "1" and row 23.
            ObjectId = WindowId + RowId.ToString();
        }

        /// <summary>
        /// Gets or Sets MI Selected Object Type.
        /// </summary>
        public MapBasicEnums.OBJ_INFO_TYPE SelectedObjectType { get; set; }

        /// <summary>
        /// Gets or sets Image File name.
        /// </summary>
        public string ImageFileName { get; set; }

        /// <summary>
        /// Object Identifier.
        /// </summary>
        public string ObjectId { get; set; }

        /// <summary>
        /// Id of window containing the object.
        /// </summary>
        public string WindowId { get; set; }

        /// <summary>
        /// Selected Raster Layer.
        /// </summary>
        public int Selected { get; set; }

        /// <summary>
        /// Row Identitfies
        /// </summary>
        public int RowId { get; set; }
    }
    /// <summary>
    /// Point Selection Event
    /// </summary>
    public class MiPointObjectSelectionChangeEventArgs : MiObjectSelectionChangeEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="filename"> Raster FileName </param>
        /// <param name="windowId"> Opened raster file's window id </param>
        /// <param name="rowId"> rowId in window's associated layer </param>
        public MiPointObjectSelectionChangeEventArgs(string filename, string windowId, string rowId)
            : base(filename, windowId, rowId)
        {
            // The base constructor runs first, so the type set here overrides any value set there.
            SelectedObjectType = MapBasicEnums.OBJ_INFO_TYPE.OBJ_TYPE_POINT;
        }

        /// <summary>
        /// X coordinate
        /// </summary>
        public string PointX { get; set; }
        /// <summary>
        /// Y coordinate
        /// </summary>
        public string PointY { get; set; }
    }
    /// <summary>
    /// Rectangle Selection Event
    /// </summary>
    public class MiRectangleObjectSelectionChangeEventArgs : MiObjectSelectionChangeEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="filename"> Raster FileName </param>
        /// <param name="windowId"> Opened raster file's window id </param>
        /// <param name="rowId"> rowId in window's associated layer </param>
        public MiRectangleObjectSelectionChangeEventArgs(string filename, string windowId, string rowId)
            : base(filename, windowId, rowId)
        {
            SelectedObjectType = MapBasicEnums.OBJ_INFO_TYPE.OBJ_INFO_RECT;
        }

        /// <summary>Left (as MapBasic text)</summary>
        public string MinX { get; set; }

        /// <summary>Bottom</summary>
        public string MinY { get; set; }

        /// <summary>Right</summary>
        public string MaxX { get; set; }

        /// <summary>Top</summary>
        public string MaxY { get; set; }
    }

    /// <summary>
    /// Region Selection Event
    /// </summary>
    public class MiRegionObjectSelectionChangeEventArgs : MiObjectSelectionChangeEventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="filename"> Raster FileName </param>
        /// <param name="windowId"> Opened raster file's window id </param>
        /// <param name="rowId"> rowId in window's associated layer </param>
        public MiRegionObjectSelectionChangeEventArgs(string filename, string windowId, string rowId)
            : base(filename, windowId, rowId)
        {
            // Marks the selection as a region; the vector file name is set separately by the
            // caller.
            SelectedObjectType = MapBasicEnums.OBJ_INFO_TYPE.OBJ_TYPE_REGION;
        }

        /// <summary>
        /// Gets or sets Vector File name.
        /// </summary>
        public string VectorFileName { get; set; }
    }
}
