using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace TeltaTro.RasterEngine.UI.PropertyGrid
{
    /// <summary>
    /// Base class used to create a side based thickness converter. I.E. A thickness converter that returns
    /// a thickness structure that only has top set or just left etc.
    /// </summary>
    public abstract class SelectedSideThicknessConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Determines if our tick mark should be visible in drawn on the left of the grid or not.
        /// </summary>
        public bool Left { get; set; }

        /// <summary>
        /// Determines if our tick mark should be visible in drawn on the right of the grid or not.
        /// </summary>
        public bool Right { get; set; }

        /// <summary>
        /// Determines if our tick mark should be visible in drawn on the top of the grid or not.
        /// </summary>
        public bool Top { get; set; }

        /// <summary>
        /// Determines if our tick mark should be visible in drawn on the bottom of the grid or not.
        /// </summary>
        public bool Bottom { get; set; }

        /// <summary>
        /// Constructor used when inherited in xaml and will then set all sides to true
        /// </summary>
        public SelectedSideThicknessConverter()
        {
            // With every side set, the converter passes the incoming thickness through unchanged
            // until XAML clears some sides.
            Top = Bottom = true;
            Right = Left = true;
        }


        /// <summary>
        /// Constructor called by the other classes to specify the side they represent
        /// </summary>
        /// <param name="side"></param>
        internal SelectedSideThicknessConverter(Side side)
        {
            // Exactly one side is kept; for example, Side.Top turns 1,2,3,4 into 0,2,0,0 (Left,
            // Top, Right, Bottom).
            Left = side == Side.Left;
            Right = side == Side.Right;
            Top = side == Side.Top;
            Bottom = side == Side.Bottom;
        }

        /// <summary>
        /// A null value gives an all-zero thickness; any other value must be a Thickness, or the
        /// cast throws.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var thickness = new Thickness();
            if (value != null)
            {
                if (Left)
                {
                    thickness.Left = ((Thickness) value).Left;
                }
                if (Right)
                {
                    thickness.Right = ((Thickness) value).Right;
                }
                if (Top)
                {
                    thickness.Top = ((Thickness) value).Top;
                }
                if (Bottom)
                {
                    thickness.Bottom = ((Thickness) value).Bottom;
                }
            }
            return thickness;
        }

        /// <summary>
        /// Returns the value unchanged, so a binding that writes back gets the side-only thickness,
        /// not the original.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// Converts from a thickness to only have top set on the thickness
    /// </summary>
    public class TopThicknessConverter : SelectedSideThicknessConverter
    {
        /// <summary>
        /// Static converter used in the ProvideValue - to decrease memory overhead
        /// </summary>
        private static IValueConverter _converter;

        /// <summary>
        /// Default constructor
        /// </summary>
        public TopThicknessConverter()
            : base(Side.Top)
        { }

        /// <summary>
        /// The cached instance is always built by the default constructor, so only the top side is
        /// kept, whatever XAML sets on Left, Right, Top or Bottom.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // if no static instance of the converter has been created then create it
            if (_converter == null)
            {
                // if the first time, create a new instance otherwise return the cached one
                _converter = new TopThicknessConverter();
            }

            return _converter;
        }
    }

    /// <summary>
    /// Converts from a thickness to only have bottom set on the thickness
    /// </summary>
    public class BottomThicknessConverter : SelectedSideThicknessConverter
    {
        /// <summary>
        /// Static converter used in the ProvideValue - to decrease memory overhead
        /// </summary>
        private static IValueConverter _converter;

        /// <summary>
        /// Default constructor
        /// </summary>
        public BottomThicknessConverter()
            : base(Side.Bottom)
        { }

        /// <summary>
        /// The cached instance is shared by all uses, so only the bottom side is ever kept.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // if no static instance of the converter has been created then create it
            if (_converter == null)
            {
                // if the first time, create a new instance otherwise return the cached one
                _converter = new BottomThicknessConverter();
            }

            return _converter;
        }
    }

    /// <summary>
    /// Converts from a thickness to only have Left set on the thickness
    /// </summary>
    public class LeftThicknessConverter : SelectedSideThicknessConverter
    {
        /// <summary>
        /// Static converter used in the ProvideValue - to decrease memory overhead
        /// </summary>
        private static IValueConverter _converter;

        /// <summary>
        /// Default constructor
        /// </summary>
        public LeftThicknessConverter()
            : base(Side.Left)
        { }

        /// <summary>
        /// The cached instance is shared by all uses, so only the left side is ever kept.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // if no static instance of the converter has been created then create it
            if (_converter == null)
            {
                // if the first time, create a new instance otherwise return the cached one
                _converter = new LeftThicknessConverter();
            }

            return _converter;
        }
    }
}
