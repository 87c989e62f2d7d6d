using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// A style sample (legend swatch, symbol) as a WPF drawing of a given size.
    /// </summary>
    public interface ISwatchDrawing
    {
        /// <summary>
        /// Makes the drawing unmodifiable, so it can be shared and shown on any thread.
        /// </summary>
        void Freeze();

        double Width { get; }

        double Height { get; }
    }

    public class SwatchDrawing : Freezable, ISwatchDrawing
    {
        public static readonly DependencyProperty DrawingProperty = DependencyProperty.Register(
            nameof(Drawing), typeof(DrawingGroup), typeof(SwatchDrawing));

        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(
            nameof(Width), typeof(double), typeof(SwatchDrawing));

        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register(
            nameof(Height), typeof(double), typeof(SwatchDrawing));

        public SwatchDrawing()
        {
            Drawing = new DrawingGroup();
        }

        /// <summary>
        /// An empty drawing; one that is not editable is frozen at once (a shared default).
        /// </summary>
        public SwatchDrawing(bool editable) : this()
        {
            if (!editable)
            {
                Freeze();
            }
        }

        public DrawingGroup Drawing
        {
            get { return (DrawingGroup)GetValue(DrawingProperty); }
            set { SetValue(DrawingProperty, value); }
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        /// <summary>
        /// The drawing as an image, for an Image element.
        /// </summary>
        public ImageSource Image
        {
            get { return new DrawingImage(Drawing); }
        }

        /// <summary>
        /// Adds a line of the pen across the middle of a width x height sample, each pass of the
        /// pen drawn over the previous one; false when the pen draws nothing.
        /// </summary>
        public bool AddLine(double width, double height, WpfPen pen, EdgeMode edgeMode)
        {
            if (pen == null || pen.PenPasses.Count == 0)
            {
                return false;
            }
            var line = new LineGeometry(new Point(0, height / 2), new Point(width, height / 2));
            foreach (var pass in pen.PenPasses)
            {
                Drawing.Children.Add(new GeometryDrawing(null, pass.Pen, line));
            }
            RenderOptions.SetEdgeMode(Drawing, edgeMode);
            Width = width;
            Height = height;
            return true;
        }

        /// <summary>
        /// Adds a font symbol: the text in the font at size (WPF pixels), turned by angle degrees
        /// about its centre, with a halo (outline) and a drop shadow where asked for. The sample
        /// is as large as the symbol; verticalAlignment Center puts the symbol's middle on the
        /// sample's middle.
        /// </summary>
        public bool AddSymbol(string text, string fontFamily, double size, Color fillColor, double angle, bool halo, Color haloColor,
            bool italic, bool bold, bool shadow, Color shadowColor, VerticalAlignment verticalAlignment)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(fontFamily) || size <= 0)
            {
                return false;
            }
            var typeface = new Typeface(new FontFamily(fontFamily), italic ? FontStyles.Italic : FontStyles.Normal,
                bold ? FontWeights.Bold : FontWeights.Normal, FontStretches.Normal);
            var formattedText = new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, size, Brushes.Black, 1.0);
            Geometry glyph = formattedText.BuildGeometry(new Point(0, 0));
            Rect bounds = glyph.Bounds;
            if (bounds.IsEmpty)
            {
                return false;
            }
            double centerY = verticalAlignment == VerticalAlignment.Center ? bounds.Top + bounds.Height / 2 : bounds.Top;
            var transform = new TransformGroup();
            transform.Children.Add(new TranslateTransform(-bounds.Left - bounds.Width / 2, -centerY));
            transform.Children.Add(new RotateTransform(-angle));
            glyph.Transform = transform;
            double shadowOffset = size / 10;
            if (shadow)
            {
                Geometry shadowGlyph = glyph.Clone();
                shadowGlyph.Transform = new TransformGroup { Children = { transform, new TranslateTransform(shadowOffset, shadowOffset) } };
                Drawing.Children.Add(new GeometryDrawing(new SolidColorBrush(shadowColor), null, shadowGlyph));
            }
            Drawing.Children.Add(new GeometryDrawing(new SolidColorBrush(fillColor), halo ? new Pen(new SolidColorBrush(haloColor), size / 10) : null, glyph));
            Rect drawn = Drawing.Bounds;
            Width = drawn.Width;
            Height = drawn.Height;
            return true;
        }

        protected override Freezable CreateInstanceCore()
        {
            return new SwatchDrawing();
        }
    }
}
