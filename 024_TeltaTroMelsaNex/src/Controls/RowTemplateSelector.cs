using System.Windows;
using System.Windows.Controls;

namespace TeltaTro.MelsaNex.Controls
{
    class RowTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// overloaded selector method to return the appropriate data template based on the type of the row view model
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            var frmwkEl = container as FrameworkElement;
            if (frmwkEl != null && item != null && item is LegendRowVm)
            {
                // RangeLegendRowVm is tested before the general template, so a range row gets its
                // own template even though it also passes the LegendRowVm check above.
                if (item is RangeLegendRowVm)
                    return frmwkEl.FindResource("RangeLegendRowTemplate") as DataTemplate;
                return frmwkEl.FindResource("LegendRowTemplate") as DataTemplate;
            }
            // Anything that is not a LegendRowVm, or has no FrameworkElement container to look
            // resources up from, gets no template.
            return null;
        }
    }
}
