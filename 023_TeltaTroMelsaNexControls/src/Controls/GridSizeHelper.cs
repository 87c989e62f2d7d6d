using System;
using System.Globalization;
using TeltaTro.MelsaNex.Base;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// The grid sizes a layout offers in each paper unit: GetGridSizeInPaperUnit gives a preset in
    /// its unit, GetGridSize the same in WPF pixels, GetGridSizeString its menu text.
    /// </summary>
    public static class GridSizeHelper
    {
        /// <summary>
        /// Paper units, with the host's unit codes as values.
        /// </summary>
        public enum GridUnit : short
        {
            Inches = 2,
            Millimeters = 5,
            Centimeters = 6,
            Points = 11,
            Picas = 12
        }

        private static readonly double[] InchSizes = { 0.0625, 0.125, 0.2, 0.25, 0.5, 0.75, 1 };
        private static readonly double[] MillimeterSizes = { 1, 2, 2.5, 5, 10, 20, 25 };
        private static readonly double[] CentimeterSizes = { 0.1, 0.2, 0.25, 0.5, 1, 2, 2.5 };
        private static readonly double[] PointSizes = { 6, 9, 12, 18, 24, 36, 72 };
        private static readonly double[] PicaSizes = { 0.5, 1, 1.5, 2, 3, 4, 6 };

        private static double[] Sizes(GridUnit unit)
        {
            switch (unit)
            {
                case GridUnit.Millimeters:
                    return MillimeterSizes;
                case GridUnit.Centimeters:
                    return CentimeterSizes;
                case GridUnit.Points:
                    return PointSizes;
                case GridUnit.Picas:
                    return PicaSizes;
                default:
                    return InchSizes;
            }
        }

        /// <summary>
        /// Inches in one unit.
        /// </summary>
        private static double InchesPerUnit(GridUnit unit)
        {
            switch (unit)
            {
                case GridUnit.Millimeters:
                    return 1 / 25.4;
                case GridUnit.Centimeters:
                    return 1 / 2.54;
                case GridUnit.Points:
                    return 1 / 72.0;
                case GridUnit.Picas:
                    return 1 / 6.0;
                default:
                    return 1;
            }
        }

        public static int GetGridSizeCount(GridUnit unit)
        {
            return Sizes(unit).Length;
        }

        /// <summary>
        /// The preset at index in the unit itself (0.25 for the fourth inch size); 0 for an index
        /// out of range.
        /// </summary>
        public static double GetGridSizeInPaperUnit(GridUnit unit, int index)
        {
            var sizes = Sizes(unit);
            return index >= 0 && index < sizes.Length ? sizes[index] : 0;
        }

        /// <summary>
        /// The preset at index in WPF pixels (96 per inch: 0.25 inch gives 24); 0 for an index out
        /// of range.
        /// </summary>
        public static double GetGridSize(GridUnit unit, int index)
        {
            return WpfHelper.InchesToWpfPixels(GetGridSizeInPaperUnit(unit, index) * InchesPerUnit(unit));
        }

        /// <summary>
        /// The menu text of the preset at index, the value and the unit's display name ("0.25 in");
        /// empty for an index out of range.
        /// </summary>
        public static string GetGridSizeString(GridUnit unit, int index, string unitDisplayName)
        {
            var sizes = Sizes(unit);
            if (index < 0 || index >= sizes.Length)
            {
                return string.Empty;
            }
            return sizes[index].ToString(CultureInfo.CurrentCulture) + " " + unitDisplayName;
        }

        /// <summary>
        /// The index of the preset nearest to a size in WPF pixels (25 pixels in inches gives the
        /// 0.25 inch preset).
        /// </summary>
        public static int GetClosestGridSizeIndex(double wpfPixels, GridUnit unit)
        {
            int closest = 0;
            double best = double.MaxValue;
            for (int i = 0; i < GetGridSizeCount(unit); i++)
            {
                double distance = Math.Abs(GetGridSize(unit, i) - wpfPixels);
                if (distance < best)
                {
                    best = distance;
                    closest = i;
                }
            }
            return closest;
        }
    }
}
