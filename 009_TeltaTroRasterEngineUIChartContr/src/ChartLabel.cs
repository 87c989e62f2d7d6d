/*
 * Draws a text label as two child visuals of the item's visual: a blurred background layer and a
 * sharp text layer. RenderVisual lays the text out once. When the chart asks for a blurred
 * background, it draws that text in the Background brush into the blurred layer as a halo.
 * Otherwise it draws a filled rectangle with separate border lines. Every setter only raises
 * IsDirty, so changes appear at the next redraw.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace TeltaTro.RasterEngine.UI.ChartControl
{
    public class ChartLabel : ChartItem
    {
        /// <summary>
        /// The default is an empty string.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof (string), typeof (ChartLabel), new FrameworkPropertyMetadata(""));
        private Brush _foreground = Brushes.Black;
        private Brush _background = Brushes.Transparent;
        private Brush _borderBrush = Brushes.Transparent;
        private double _opacity = 1;
        private FontWeight _fontWeight = FontWeights.Normal;
        private FontStyle _fontStyle = FontStyles.Normal;
        private FontStretch _fontStretch = FontStretches.Normal;
        private double _fontSize = 12.0;
        private FontFamily _fontFamily = new FontFamily("Arial");
        private Thickness _borderThickness = new Thickness(0);
        private Thickness _padding = new Thickness(5);

        /// <summary>
        /// The text layer is added after the background layer, so it renders on top of it.
        /// </summary>
        private DrawingVisual _textVisual = new DrawingVisual();
        private DrawingVisual _textBackgroundVisual = new DrawingVisual();

        public ChartLabel()
        {
            // The 5 px blur applies to everything drawn into the background layer, which makes the
            // halo effect.
            _textBackgroundVisual.Effect = new BlurEffect {Radius = 5};
            Visual.Children.Add(_textBackgroundVisual);
            Visual.Children.Add(_textVisual);
        }

        public string Text
        {
            get { return (string) GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
                IsDirty = true;
            }
        }

        /// <summary>
        /// Like the appearance properties below, this is a plain field, not a dependency property.
        /// It has no change callback and only raises IsDirty.
        /// </summary>
        public Thickness Padding
        {
            get { return _padding; }
            set
            {
                _padding = value;
                IsDirty = true;
            }
        }

        public Brush Foreground
        {
            get { return _foreground; }
            set
            {
                _foreground = value;
                IsDirty = true;
            }
        }

        public Brush Background
        {
            get { return _background; }
            set
            {
                _background = value;
                IsDirty = true;
            }
        }

        public Brush BorderBrush
        {
            get { return _borderBrush; }
            set
            {
                _borderBrush = value;
                IsDirty = true;
            }
        }

        public Thickness BorderThickness
        {
            get { return _borderThickness; }
            set
            {
                _borderThickness = value;
                IsDirty = true;
            }
        }

        public FontFamily FontFamily
        {
            get { return _fontFamily; }
            set
            {
                _fontFamily = value;
                IsDirty = true;
            }
        }

        public double FontSize
        {
            get { return _fontSize; }
            set
            {
                _fontSize = value;
                IsDirty = true;
            }
        }

        public FontStretch FontStretch
        {
            get { return _fontStretch; }
            set
            {
                _fontStretch = value;
                IsDirty = true;
            }
        }

        public FontStyle FontStyle
        {
            get { return _fontStyle; }
            set
            {
                _fontStyle = value;
                IsDirty = true;
            }
        }

        public FontWeight FontWeight
        {
            get { return _fontWeight; }
            set
            {
                _fontWeight = value;
                IsDirty = true;
            }
        }

        public double Opacity
        {
            get { return _opacity; }
            set
            {
                _opacity = value;
                IsDirty = true;
            }
        }

        protected override void RenderVisual(Chart chart)
        {
            // The background layer is reopened only in blurred mode. Its context is not in a using
            // block, so it is closed by hand in the else branch.
            DrawingContext textBackgroundContext = null;
            if (chart.UseBlurredBackgroundForText)
                textBackgroundContext = _textBackgroundVisual.RenderOpen();

            using (DrawingContext context = _textVisual.RenderOpen())
            {
                // The text is first formatted with the Background brush. The halo pass draws it in
                // that colour, and SetForegroundBrush switches it to Foreground for the sharp
                // pass.
                FormattedText text = new FormattedText(
                    Text,
                    CultureInfo.GetCultureInfo("en-us"),
                    FlowDirection.LeftToRight,
                    new Typeface(FontFamily, FontStyle, FontWeight, FontStretch, new FontFamily("Arial")),
                    FontSize,
                    Background
                    );

                // The opacity applies to both the rectangle and the text, and is popped after the
                // text is drawn.
                context.PushOpacity(Opacity);
                if (textBackgroundContext == null)
                {
                    double top = 0.0;
                    // The box grows upward from the item's anchor, since negative y is above it.
                    // Example: text height 14 and padding 5 on each side give bottom = -24 and
                    // right = width + 10.
                    double bottom = -text.Height - Padding.Top - Padding.Bottom;
                    double left = 0.0;
                    double right = text.Width + Padding.Left + Padding.Right;

                    // The rectangle gets a zero-width pen. Each border side is drawn below as its
                    // own line with its own thickness.
                    context.DrawRectangle(Background, new Pen(BorderBrush, 0.0), new Rect(left, bottom, right - left, top - bottom));
                    if (BorderThickness.Left > 0)
                        context.DrawLine(new Pen(BorderBrush, BorderThickness.Left), new Point(left, top), new Point(left, bottom));
                    // Top thickness is drawn along y = bottom, which is the upper edge on screen
                    // because y grows downward.
                    if (BorderThickness.Top > 0)
                        context.DrawLine(new Pen(BorderBrush, BorderThickness.Top), new Point(left, bottom), new Point(right, bottom));
                    if (BorderThickness.Right > 0)
                        context.DrawLine(new Pen(BorderBrush, BorderThickness.Right), new Point(right, top), new Point(right, bottom));
                    // Bottom thickness is drawn along y = top (0), the lower edge at the anchor.
                    if (BorderThickness.Bottom > 0)
                        context.DrawLine(new Pen(BorderBrush, BorderThickness.Bottom), new Point(left, top), new Point(right, top));
                }
                else
                {
                    textBackgroundContext.PushOpacity(Opacity);
                    // The halo uses the same origin as the sharp text, so the two line up.
                    // Example: height 14 and Padding.Bottom 5 put the text's top at y = -19.
                    textBackgroundContext.DrawText(text, new Point(Padding.Left, -text.Height - Padding.Bottom));
                    textBackgroundContext.Pop();
                    textBackgroundContext.Close();
                }

                text.SetForegroundBrush(Foreground);
                context.DrawText(text, new Point(Padding.Left, -text.Height - Padding.Bottom));
                context.Pop();
            }

            // Each redraw also reapplies the position, since Position changes only mark the item
            // dirty.
            OffsetVisual(chart, 0);
        }

        protected override Geometry RenderItem()
        {
            // Labels draw through FormattedText, so no geometry is produced here.
            return null;
        }

    }
}
