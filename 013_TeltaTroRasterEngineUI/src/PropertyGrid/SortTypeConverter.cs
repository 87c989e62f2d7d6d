using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using static TeltaTro.RasterEngine.UI.Controls.PropertyGrid;

namespace TeltaTro.RasterEngine.UI.PropertyGrid
{
    /// <summary>
    /// Generic base converter used to Convert PropertySort to a bool and vice versa
    /// </summary>
    public abstract class SortTypeToBoolConverter : ValueToBoolConverter<PropertySort>
    {
        /// <summary>
        /// Constructor used when this class is inherited as a markup extension
        /// </summary>
        internal SortTypeToBoolConverter()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sortType"></param>
        internal SortTypeToBoolConverter(PropertySort sortType)
        {
            // Converting the matching sort mode gives true; converting true back gives this sort
            // mode and false gives NoSort, as the base converter applies these two values.
            TrueValue = sortType;
            // Unchecking a sort toggle falls back to NoSort rather than to the other sort mode, so
            // both toggles can be off at once.
            FalseValue = PropertySort.NoSort;
        }
    }

    /// <summary>
    /// Converts the Alphabetical sort mode into a bool for a toggle and back again.
    /// </summary>
    public class AbcSortToBoolConverter : SortTypeToBoolConverter
    {
        /// <summary>
        /// Static converter used in the ProvideValue - to decrease memory overhead
        /// </summary>
        private static IValueConverter _converter;

        /// <summary>
        /// Default constructor
        /// </summary>
        public AbcSortToBoolConverter()
            : base(PropertySort.Alphabetical)
        { }

        /// <summary>
        /// Every XAML use shares one cached instance; the lazy check is not locked, so two threads
        /// could each create one, which is harmless as instances hold no state that differs.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // if no static instance of the converter has been created then create it
            if (_converter == null)
            {
                // if the first time, create a new instance otherwise return the cached one
                _converter = new AbcSortToBoolConverter();
            }

            return _converter;
        }
    }

    /// <summary>
    /// Converts from Categorized PropertySort into a bool
    /// </summary>
    public class CategorySortToBoolConverter : SortTypeToBoolConverter
    {
        /// <summary>
        /// Static converter used in the ProvideValue - to decrease memory overhead
        /// </summary>
        private static IValueConverter _converter;

        /// <summary>
        /// Default constructor
        /// </summary>
        public CategorySortToBoolConverter()
            : base(PropertySort.Categorized)
        { }

        /// <summary>
        /// Every XAML use shares one cached instance, so the Categorized mapping is fixed and
        /// cannot be changed for a single use.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // if no static instance of the converter has been created then create it
            if (_converter == null)
            {
                // if the first time, create a new instance otherwise return the cached one
                _converter = new CategorySortToBoolConverter();
            }

            return _converter;
        }
    }
}
