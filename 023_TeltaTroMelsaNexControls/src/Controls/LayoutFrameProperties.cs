using System;
using System.Windows;
using System.Windows.Media;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.Controllers;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// The oldest workspace version that can hold a layout frame (12.5, or 15.2 for rotated
    /// frames, symbols and polylines).
    /// </summary>
    public enum WorkspaceVersionType
    {
        MI125 = 1250,
        MI152 = 1520,
        V1520 = MI152,
        TeltaTro152OrHigher = MI152
    }

    /// <summary>
    /// The properties of one layout frame as the layout view, the frames' MapBasic text and the
    /// frame properties dialog exchange them: position and size in inches (X1, Y1 is the top left
    /// corner; no coordinate goes below the minimum given at construction), centre, rotation in
    /// degrees, z-index, name, brushes and border pen width, the limits the dialog checks against,
    /// and for lines their kind. Two instances are equal when all their values are.
    /// </summary>
    public class LayoutFrameProperties
    {
        /// <summary>
        /// The kind of a line frame: a vector shape (not a line), a straight horizontal, vertical
        /// or angled line. The dialog's size checks call horizontal and vertical lines Horizontal
        /// and Vertical.
        /// </summary>
        public enum BasicLineType
        {
            Vector,
            HorizontalLine,
            VerticalLine,
            AngledLine,
            Horizontal = HorizontalLine,
            Vertical = VerticalLine
        }

        private readonly Point _minCoord;
        private double _x1;
        private double _y1;

        /// <param name="minCoordInches">the smallest X1 and Y1 the page allows</param>
        public LayoutFrameProperties(Point minCoordInches)
        {
            _minCoord = minCoordInches;
            Name = string.Empty;
            ZIndex = int.MaxValue;
            LineType = BasicLineType.Vector;
            WorkspaceVersion = WorkspaceVersionType.MI125;
        }

        public LayoutFrameProperties(LayoutFrameProperties other)
            : this(other._minCoord)
        {
            _x1 = other._x1;
            _y1 = other._y1;
            Width = other.Width;
            Height = other.Height;
            CenterX = other.CenterX;
            CenterY = other.CenterY;
            RotationAngle = other.RotationAngle;
            ZIndex = other.ZIndex;
            Name = other.Name;
            BackgroundColor = other.BackgroundColor;
            ForegroundColor = other.ForegroundColor;
            BorderColor = other.BorderColor;
            BorderPenWidth = other.BorderPenWidth;
            LineType = other.LineType;
            ShowLinePicker = other.ShowLinePicker;
            WorkspaceVersion = other.WorkspaceVersion;
            MinimumWidth = other.MinimumWidth;
            MinimumHeight = other.MinimumHeight;
            MaximumWidth = other.MaximumWidth;
            MaximumHeight = other.MaximumHeight;
            MaxCanvasXCoord = other.MaxCanvasXCoord;
            MaxCanvasYCoord = other.MaxCanvasYCoord;
        }

        /// <summary>
        /// Left edge in inches; a value below the minimum coordinate is raised to it (NaN, "not
        /// placed yet", is kept).
        /// </summary>
        public double X1
        {
            get { return _x1; }
            set { _x1 = value < _minCoord.X ? _minCoord.X : value; }
        }

        public double Y1
        {
            get { return _y1; }
            set { _y1 = value < _minCoord.Y ? _minCoord.Y : value; }
        }

        public double Width { get; set; }

        public double Height { get; set; }

        public double CenterX { get; set; }

        public double CenterY { get; set; }

        public double RotationAngle { get; set; }

        /// <summary>
        /// int.MaxValue (the default) puts the frame above all others.
        /// </summary>
        public int ZIndex { get; set; }

        public string Name { get; set; }

        public Brush BackgroundColor { get; set; }

        public Brush ForegroundColor { get; set; }

        public Brush BorderColor { get; set; }

        public short BorderPenWidth { get; set; }

        public BasicLineType LineType { get; set; }

        /// <summary>
        /// The style dialog shows the line picker (line frames) instead of the area picker.
        /// </summary>
        public bool ShowLinePicker { get; set; }

        public WorkspaceVersionType WorkspaceVersion { get; set; }

        public double MinimumWidth { get; set; }

        public double MinimumHeight { get; set; }

        public double MaximumWidth { get; set; }

        public double MaximumHeight { get; set; }

        public double MaxCanvasXCoord { get; set; }

        public double MaxCanvasYCoord { get; set; }

        /// <summary>
        /// The MapBasic name clause of the frame, with its leading space (' Name "north arrow"',
        /// quotes doubled); empty when the frame has no name.
        /// </summary>
        public string OptionalNameClause(ILayoutController controller)
        {
            return string.IsNullOrEmpty(Name) ? string.Empty : " Name \"" + Name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Rounds to 3 decimals, the precision the dialog shows: 1.23456 gives 1.235.
        /// </summary>
        public static double ToDoubleN3(double value)
        {
            return Math.Round(value, 3, MidpointRounding.AwayFromZero);
        }

        public override bool Equals(object obj)
        {
            var other = obj as LayoutFrameProperties;
            return other != null &&
                   _x1.Equals(other._x1) && _y1.Equals(other._y1) &&
                   Width.Equals(other.Width) && Height.Equals(other.Height) &&
                   CenterX.Equals(other.CenterX) && CenterY.Equals(other.CenterY) &&
                   RotationAngle.Equals(other.RotationAngle) && ZIndex == other.ZIndex &&
                   string.Equals(Name, other.Name) &&
                   BrushEquals(BackgroundColor, other.BackgroundColor) &&
                   BrushEquals(ForegroundColor, other.ForegroundColor) &&
                   BrushEquals(BorderColor, other.BorderColor) &&
                   BorderPenWidth == other.BorderPenWidth && LineType == other.LineType;
        }

        public override int GetHashCode()
        {
            return _x1.GetHashCode() ^ (_y1.GetHashCode() * 31) ^ (Width.GetHashCode() * 17) ^ Height.GetHashCode();
        }

        public static bool operator ==(LayoutFrameProperties a, LayoutFrameProperties b)
        {
            return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        }

        public static bool operator !=(LayoutFrameProperties a, LayoutFrameProperties b)
        {
            return !(a == b);
        }

        private static bool BrushEquals(Brush a, Brush b)
        {
            return ReferenceEquals(a, b) || (a != null && b != null && WpfHelper.SolidColorBrushEquals(a, b));
        }
    }
}
