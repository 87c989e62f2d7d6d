using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using TeltaTro.RasterEngine.UI.Controls;

namespace TeltaTro.RasterEngine.UI.PropertyGrid
{
    /// <summary>
    /// Converts from a PropertyGridItem based type into the appropiate point/cell in the DataGrid depending on the type of grid item
    /// )is a category then it lives in the cell [0,0] which is the first and only cell
    /// 2) is not category then it lives in cell [0,1] or the second cell depending on how we have setup our DataTemplate
    /// </summary>
    public class PropertyGridItemTypeToColumnNumberConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Static converter used in the ProvideValue - to decrease memory overhead
        /// </summary>
        private static IValueConverter _converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // if no static instance of the converter has been created then create it
            if (_converter == null)
            {
                // if the first time, create a new instance otherwise return the cached one
                _converter = new PropertyGridItemTypeToColumnNumberConverter();
            }

            return _converter;
        }

        /// <summary>
        /// Categories, expandable items and items whose custom editor has a panel all start in
        /// column 0; every other item, and any value that is not a grid item, starts in column 1.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is PropertyCategoryGridItem)
            {
                return 0;
            }

            var item = value as PropertyGridItem;
            if (item != null)
            {
                // The checks below must agree with the span and value-visibility converters, which
                // repeat the same editor lookup.
                if (item.IsExpandable)
                {
                    return 0;
                }

                // An editor named by the attribute wins over the one found from the owner by
                // property type.
                CustomTypeEditor typeEditor = null;
                try
                {
                    var attribt = (CustomTypeEditorAttribute)item.Attributes[typeof(CustomTypeEditorAttribute)];
                    if (attribt != null)
                    {
                        typeEditor = attribt.CustomEditor;
                    }
                    if (typeEditor == null && item.Owner != null)
                    {
                        typeEditor = item.Owner.FindEditor(item.PropertyType);
                    }
                    if (typeEditor != null && typeEditor.PanelType != ItemDisplayPanelType.Default)
                    {
                        // A panel editor takes the full row, so it starts in the first column as a
                        // category does.
                        return 0;
                    }
                }
                catch (Exception)
                {
                }
                // Any exception during the editor lookup is swallowed, so the item falls back to
                // an ordinary column 1 row.
                return 1;
            }
            return 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The column number is for display only and is never written back.
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Clever converter that is used to return either the first column or the second column depending on whether the
    /// grid item is a category or not.
    /// Our Datatemplate has setup 2 columns, with category needing only one column so span the
    /// second column if this is a category. Alternatively span one column if this is an IEditObject and span two columns if not.
    /// </summary>
    public class PropertyGridItemTypeToColumnSpanConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Static converter used in the ProvideValue - to decrease memory overhead
        /// </summary>
        private static IValueConverter _converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // if no static instance of the converter has been created then create it
            if (_converter == null)
            {
                // if the first time, create a new instance otherwise return the cached one
                _converter = new PropertyGridItemTypeToColumnSpanConverter();
            }

            return _converter;
        }

        /// <summary>
        /// Rows that start in column 0 span all four columns; ordinary rows and values that are not
        /// grid items span two.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is PropertyCategoryGridItem)
            {
                //if this is a category span all four columns
                return 4;
            }
            if (value is PropertyGridItem)
            {
                // This must stay in step with the column number converter, or a full-width row
                // would start in the wrong column.
                var item = value as PropertyGridItem;
                if (item.IsExpandable)
                {
                    return 4;
                }
                CustomTypeEditor typeEditor = null;
                try
                {
                    var attribt = (CustomTypeEditorAttribute)item.Attributes[typeof(CustomTypeEditorAttribute)];
                    if (attribt != null)
                    {
                        typeEditor = attribt.CustomEditor;
                    }
                    if (typeEditor == null && item.Owner != null)
                    {
                        typeEditor = item.Owner.FindEditor(item.PropertyType);
                    }
                    if (typeEditor != null && typeEditor.PanelType != ItemDisplayPanelType.Default)
                    {
                        return 4;
                    }
                }
                catch (Exception)
                {
                }
                //otherwise span two columns
                return 2;
            }
            // default to span two columns
            return 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Clever converter that is used to return the visibility of a value depending on whether
    /// our grid item is an IEditObject or not
    /// </summary>
    public class PropertyGridItemTypeToValueColumnVisibilityConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Static converter used in the ProvideValue - to decrease memory overhead
        /// </summary>
        private static IValueConverter _converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // if no static instance of the converter has been created then create it
            if (_converter == null)
            {
                // if the first time, create a new instance otherwise return the cached one
                _converter = new PropertyGridItemTypeToValueColumnVisibilityConverter();
            }

            return _converter;
        }

        /// <summary>
        /// The value column is hidden for exactly the rows that the span converter stretches to
        /// four columns, so nothing is drawn over them.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is PropertyCategoryGridItem)
            {
                return Visibility.Collapsed;
            }

            // Items that are not grid items, and items whose editor lookup throws, keep the value
            // column visible.
            if (value is PropertyGridItem)
            {
                var gridItem = value as PropertyGridItem;
                if (gridItem.IsExpandable)
                {
                    return Visibility.Collapsed;
                }
                CustomTypeEditor typeEditor = null;
                try
                {
                    var attribt = (CustomTypeEditorAttribute)gridItem.Attributes[typeof(CustomTypeEditorAttribute)];
                    if (attribt != null)
                    {
                        typeEditor = attribt.CustomEditor;
                    }
                    if (typeEditor == null && gridItem.Owner != null)
                    {
                        typeEditor = gridItem.Owner.FindEditor(gridItem.PropertyType);
                    }
                    if (typeEditor != null && typeEditor.PanelType != ItemDisplayPanelType.Default)
                    {
                        return Visibility.Collapsed;
                    }
                }
                catch (Exception)
                {
                }
                return Visibility.Visible;
            }
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Converter used to convert the PropertyGridItemType into the indent border width.
    /// The indent border width is calculated by incrementing the width by 12 for every expandable parent
    /// that is neither the root nor a category.
    /// </summary>
    public class PropertyGridItemTypeToIndentBorderWidthConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Static converter used in the ProvideValue - to decrease memory overhead
        /// </summary>
        private static IValueConverter _converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // if no static instance of the converter has been created then create it
            if (_converter == null)
            {
                // if the first time, create a new instance otherwise return the cached one
                _converter = new PropertyGridItemTypeToIndentBorderWidthConverter();
            }

            return _converter;
        }

        /// <summary>
        /// Adds 12 for each expandable ancestor that is neither the root nor a category; for
        /// example, a leaf under two nested expandable properties inside a category gets 24.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // our return width - start at zero - no need to have else statements

            var width = 0;

            // category grid items have no width
            if (value is PropertyCategoryGridItem)
            {
                return width;
            }
            if (value is PropertyGridItem)
            {
                // The walk climbs to the top of the tree, so a cycle in the Parent links would
                // never end.
                for (var parent = (value as PropertyGridItem).Parent; parent != null; parent = parent.Parent)
                {
                    // Roots and categories add no indent even when they are expandable.
                    if (!(parent is RootPropertyGridItem || parent is PropertyCategoryGridItem))
                    {
                        if (parent.IsExpandable)
                        {
                            width += 12;
                        }
                    }
                }
            }
            return width;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
