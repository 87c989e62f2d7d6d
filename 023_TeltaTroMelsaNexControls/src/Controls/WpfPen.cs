using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using TeltaTro.MelsaNex.Base;
using TeltaTro.MelsaNex.LayoutManager;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// A MapBasic pen (width and brush) as WPF draws it: the passes a line of this pen is drawn
    /// with, one over the other. A transparent or missing brush (no line) has no passes.
    /// </summary>
    public class WpfPen
    {
        /// <param name="width">the MapBasic pen width</param>
        /// <param name="brush">the pen's colour</param>
        /// <param name="thickness">the line's thickness in WPF pixels</param>
        public WpfPen(short width, Brush brush, double thickness)
        {
            Width = width;
            Brush = brush;
            PenPasses = new List<WpfPenPass>();
            var solid = brush as SolidColorBrush;
            if (solid != null && solid.Color != Colors.Transparent)
            {
                PenPasses.Add(new WpfPenPass(new Pen(brush, thickness)));
            }
        }

        /// <summary>
        /// A pen of the style's passes (dashes, decorations) in another colour and width; the
        /// width is also the passes' thickness.
        /// </summary>
        public WpfPen(WpfPen style, Color color, short width)
        {
            Width = width;
            Brush = new SolidColorBrush(color);
            PenPasses = style.PenPasses.Select(pass => pass.WithBrush(Brush, width)).ToList();
        }

        public short Width { get; }

        public Brush Brush { get; }

        public List<WpfPenPass> PenPasses { get; }

        /// <summary>
        /// The thickness of the widest pass, in WPF pixels; 0 for a pen that draws nothing.
        /// </summary>
        public double GetLargestThickness()
        {
            return PenPasses.Count == 0 ? 0 : PenPasses.Max(pass => pass.Pen.Thickness);
        }

        /// <summary>
        /// The pen as a MapBasic Pen clause ("Pen(1,2,0)").
        /// </summary>
        public string ToMapBasicPen()
        {
            return WpfHelper.WpfBrushToMapBasicPen(Width, Brush);
        }
    }

    /// <summary>
    /// A MapBasic brush as WPF fills it: its foreground (pattern colour) and background.
    /// </summary>
    public class WpfBrush
    {
        public WpfBrush(Brush foreground, Brush background)
        {
            Foreground = foreground;
            Background = background;
        }

        public Brush Foreground { get; }

        public Brush Background { get; }

        /// <summary>
        /// The MapBasic pattern: 1 (none) for a transparent foreground, else 2 (solid), as the
        /// Brush clause has it.
        /// </summary>
        public int PatternId
        {
            get
            {
                var solid = Foreground as SolidColorBrush;
                return solid != null && solid.Color == Colors.Transparent ? 1 : 2;
            }
        }

        /// <summary>
        /// The brush as a MapBasic Brush clause ("Brush(2,16711680,16777215)").
        /// </summary>
        public string ToMapBasicBrush()
        {
            return WpfHelper.WpfBrushToMapBasicBrush(Foreground, Background);
        }
    }
}

namespace TeltaTro.MelsaNex.LayoutManager
{
    /// <summary>
    /// Where along a line a decoration (an arrow head, a marker) is drawn.
    /// </summary>
    public enum DecorationPlacement
    {
        End,
        Start
    }

    /// <summary>
    /// A decoration of a pen pass and where it is placed.
    /// </summary>
    public class PenPassDecoration
    {
        public DecorationPlacement Placement { get; set; }
    }

    /// <summary>
    /// One pass of a pen: the WPF pen it is drawn with and its decorations.
    /// </summary>
    public class WpfPenPass
    {
        public WpfPenPass(Pen pen)
        {
            Pen = pen;
            PenPassDecorations = new List<PenPassDecoration>();
        }

        public Pen Pen { get; }

        public List<PenPassDecoration> PenPassDecorations { get; }

        public bool HasPenDecoration
        {
            get { return PenPassDecorations.Count > 0; }
        }

        /// <summary>
        /// The same pass (dashes, decorations) in another brush and thickness.
        /// </summary>
        public WpfPenPass WithBrush(Brush brush, double thickness)
        {
            var pass = new WpfPenPass(new Pen(brush, thickness) { DashStyle = Pen.DashStyle });
            pass.PenPassDecorations.AddRange(PenPassDecorations.Select(d => new PenPassDecoration { Placement = d.Placement }));
            return pass;
        }
    }
}
