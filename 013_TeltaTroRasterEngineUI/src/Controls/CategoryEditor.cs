using System.Windows;

namespace TeltaTro.RasterEngine.UI.Controls
{
    /// <summary>
    /// Category Editor used by <see cref="PropertyCategoryGridItem">PropertyCategoryGridItem</see>.
    /// </summary>
    public class CategoryEditor
    {
        /// <summary>
        /// The custom category name defined using <see cref="System.ComponentModel.CategoryAttribute">CategoryAttribute</see> on property.
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// The Custom Category Editor DataTemplate.
        /// </summary>
        public DataTemplate EditorTemplate { get; set; }
    }
}
