using System.Windows;
using System.Windows.Media;

namespace TeltaTro.MelsaNex.Controls.Layout
{
    /// <summary>
    /// Class HaloEffectControl.
    /// </summary>
    /// <seealso cref="System.Windows.FrameworkElement" />
    public class HaloEffectControl : FrameworkElement
    {
        /// <summary>
        /// The halo text property
        /// </summary>
        public static readonly DependencyProperty HaloTextProperty = DependencyProperty.Register("HaloText", typeof(FormattedText),
            typeof(HaloEffectControl), new PropertyMetadata(OnHaloTextUpdated));

        /// <summary>
        /// The foreground property
        /// </summary>
        public static readonly DependencyProperty ForegroundProperty =
            DependencyProperty.Register("Foreground", typeof(Brush), typeof(HaloEffectControl),
                new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Black), FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// The halo pen property
        /// </summary>
        public static readonly DependencyProperty HaloPenProperty =
            DependencyProperty.Register("HaloPen", typeof(Pen), typeof(HaloEffectControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Gets/sets the halo text.
        /// </summary>
        /// <value>The halo text.</value>
        public FormattedText HaloText
        {
            get { return (FormattedText) GetValue(HaloTextProperty); }
            set { SetValue(HaloTextProperty, value); }
        }

        /// <summary>
        /// Gets/sets the foreground.
        /// </summary>
        /// <value>The foreground.</value>
        public Brush Foreground
        {
            get { return (Brush) GetValue(ForegroundProperty); }
            set { SetValue(ForegroundProperty, value); }
        }

        /// <summary>
        /// Gets/sets the halo pen.
        /// </summary>
        /// <value>The halo pen.</value>
        public Pen HaloPen
        {
            get { return (Pen)GetValue(HaloPenProperty); }
            set { SetValue(HaloPenProperty, value); }
        }

        /// <summary>
        /// Called when halo text is updated.
        /// </summary>
        /// <param name="dependencyObject"></param>
        /// <param name="dependencyPropertyChangedEventArgs"></param>
        private static void OnHaloTextUpdated(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // The callback is registered only on this control's HaloText property, so the sender
            // is always a HaloEffectControl.
            var control = (HaloEffectControl) dependencyObject;
            // Only HaloText has a change callback. Foreground and HaloPen are registered with
            // AffectsRender, so changes to them trigger a re-render as well.
            control?.InvalidateVisual();
        }

        /// <summary>
        /// Raises the <see cref="E:RenderSizeChanged" /> event, using the specified information as part of the eventual event data.
        /// </summary>
        /// <param name="sizeInfo">Details of the old and new size involved in the change.</param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The wrap width comes from ActualWidth, so any size change forces a re-render that
            // wraps the text again.
            InvalidateVisual();
        }

        /// <summary>
        /// When overridden in a derived class, participates in rendering operations that are directed by the layout system. The rendering instructions for this element are not used directly when this method is invoked, and are instead preserved for later asynchronous use by layout and drawing.
        /// </summary>
        /// <param name="drawingContext">The drawing instructions for a specific element. This context is provided to the layout system.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // All three values are required. If any one is missing, nothing is drawn at all, not
            // even the fill without a halo.
            if (HaloText == null || HaloPen == null || Foreground == null) 
                return;

            // This sets MaxTextWidth on the FormattedText instance that was assigned, so every
            // other user of that same object also wraps at this width.
            HaloText.MaxTextWidth = ActualWidth;

            // The text is turned into geometry at the top-left origin so that it can be stroked as
            // well as filled.
            var geom = HaloText.BuildGeometry(new Point(0, 0));

            if (geom == null) 
                return;

            // Order matters: the stroke is drawn first and the fill on top, covering the inner
            // half of the stroke. With a 4-unit pen, about 2 units of halo remain visible outside
            // each glyph edge.
            drawingContext.DrawGeometry(null, HaloPen, geom);
            drawingContext.DrawGeometry(Foreground, null, geom);
        }

    }
}
