/*
 * Provides two one-way WPF value converters for the library tree. One picks the folder icon from a
 * selection flag; the other wraps a list in a view sorted ascending by a named property. Both
 * throw on ConvertBack, so bindings that use them must not write back.
 */
using System;

namespace TeltaTro.MelsaNex.Dialogs
{
    using System.Collections;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;

    //This class is used to change images of Folders between different
    //states
    [ValueConversion(typeof(Boolean), typeof(BitmapImage))]
    public class FolderSelectionToFolderIconConverter :IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // System.Convert.ToBoolean returns false for null, so a missing value shows the
                // unselected icon. Both bitmaps are cached statics on ucLibraryView.
                bool isSelected = System.Convert.ToBoolean(value);

                if (isSelected)
                {
                    return ucLibraryView.BitmapFolderSelected;
                }
                else
                {
                    return ucLibraryView.BitmapFolder;
                }
            }

            public object ConvertBack(object value, Type targetType,object parameter, CultureInfo culture)
            {
                throw new NotImplementedException();
            }
        }


    /// <summary>
    /// This class implements collection view source. This does the sorting
    /// tasks.
    /// </summary>
    [ValueConversion(typeof(IList), typeof(IEnumerable))]
    public class CollectionViewSortingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Create a Sort on CollectionView using SortDescription class
            IList collection = value as IList;
            // The sort property name comes from the converter parameter, for example "Name"; the
            // value must be an IList and the parameter must not be null. Each call builds a new
            // view.
            ListCollectionView lcv = new ListCollectionView(collection);
            SortDescription sd = new SortDescription(parameter.ToString(),
                                        ListSortDirection.Ascending);
            lcv.SortDescriptions.Add(sd);
            return lcv;
        }

        public object ConvertBack(object value, Type targetType,
                                           object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        
    }
}
