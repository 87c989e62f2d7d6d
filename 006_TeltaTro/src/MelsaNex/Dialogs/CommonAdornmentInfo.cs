using System;
using TeltaTro.MelsaNex.Collections;

namespace TeltaTro.MelsaNex.Dialogs
{
    /// <summary>
    /// The settings every map adornment has: its map window, its type (0 a scale bar, 1 a table
    /// panel), where it sits in the window (a corner: 0 top left, 2 top right, 6 bottom left, 8
    /// bottom right) and its offset from there in paper units.
    /// </summary>
    public class CommonAdornmentInfo : ModelBase
    {
        private readonly ModelValue<UIntPtr> _mapWindowID = new ModelValue<UIntPtr>();
        private readonly ModelValue<short> _type = new ModelValue<short>();
        private readonly ModelValue<short> _position = new ModelValue<short>(8);
        private readonly ModelValue<double> _offsetX = new ModelValue<double>(0.1);
        private readonly ModelValue<double> _offsetY = new ModelValue<double>(0.1);
        private readonly ModelValue<short> _paperUnits = new ModelValue<short>();

        public CommonAdornmentInfo(UIntPtr mapWindowID)
        {
            _mapWindowID.Value = mapWindowID;
        }

        public ModelValue<UIntPtr> MapWindowID { get { return _mapWindowID; } }
        public ModelValue<short> Type { get { return _type; } }
        public ModelValue<short> Position { get { return _position; } }
        public ModelValue<double> OffsetX { get { return _offsetX; } }
        public ModelValue<double> OffsetY { get { return _offsetY; } }
        public ModelValue<short> PaperUnits { get { return _paperUnits; } }

        /// <summary>Whether the settings are those of an adornment the map already has.</summary>
        public bool IsEditMode { get; set; }

        /// <summary>A copy for another map window.</summary>
        public object Clone(UIntPtr mapWindowID)
        {
            var copy = (CommonAdornmentInfo)Clone();
            copy.MapWindowID.Value = mapWindowID;
            return copy;
        }
    }
}
