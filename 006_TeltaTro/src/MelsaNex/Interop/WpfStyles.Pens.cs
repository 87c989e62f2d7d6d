using TeltaTro.MelsaNex.Controls;

namespace TeltaTro.MelsaNex.Interop
{
    public partial class WpfStyles
    {
        /// <summary>
        /// A core pen as WPF draws it: the pen of its pattern where one is known (GetWpfPen),
        /// else a plain line of its width and colour.
        /// </summary>
        public static WpfPen ConvertCPenToWpfPen(s_cpen pen)
        {
            System.Windows.Media.Color color = InteropUtility.NativeToClrColor(pen.color);
            WpfPen wpfPen = GetWpfPen(pen.pattern, color, pen.width);
            if (wpfPen == null)
            {
                System.Windows.Media.Brush brush = pen.pattern == HollowPattern ? System.Windows.Media.Brushes.Transparent : new System.Windows.Media.SolidColorBrush(color);
                wpfPen = new WpfPen(pen.width, brush, InteropUtility.PenWidthToWPFPixels(pen.width, Module1.GetCurHorizontalMetrics()));
            }
            return wpfPen;
        }

        /// <summary>
        /// The pattern of a pen that draws nothing.
        /// </summary>
        private const short HollowPattern = 1;
    }
}
