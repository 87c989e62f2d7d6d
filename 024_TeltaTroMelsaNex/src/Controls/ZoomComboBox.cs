using System.Globalization;
using System.Windows.Controls;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// A zoom level in percent, shown as "150%".
    /// </summary>
    public class ZoomValue
    {
        public double ZoomLevel { get; set; }

        public string ZoomLevelText
        {
            get { return ZoomLevel.ToString("0.##", CultureInfo.CurrentCulture) + "%"; }
        }

        public override string ToString()
        {
            return ZoomLevelText;
        }
    }

    /// <summary>
    /// The zoom levels of the legend designer, from MinZoom to MaxZoom percent; 100% is chosen
    /// at first. An editable box also takes a typed level.
    /// </summary>
    public class ZoomComboBox : ComboBox
    {
        private static readonly double[] Levels = { 25, 50, 75, 100, 125, 150, 200, 300, 400 };

        public ZoomComboBox()
        {
            foreach (var level in Levels)
            {
                Items.Add(new ZoomValue { ZoomLevel = level });
            }
            SelectedIndex = System.Array.IndexOf(Levels, 100d);
        }

        public double MinZoom
        {
            get { return Levels[0]; }
        }

        public double MaxZoom
        {
            get { return Levels[Levels.Length - 1]; }
        }
    }
}
