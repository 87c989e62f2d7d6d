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

        protected override Freezable CreateInstanceCore()
        {
            return new SwatchDrawing();
        }
    }
}
