using System.Windows;
using System.Windows.Media;

namespace TeltaTro.MelsaNex.Controls
{
    /// <summary>
    /// Walks the visual tree (the logical tree where an element has no visual parent).
    /// </summary>
    public static class MiVisualTreeHelper
    {
        /// <summary>
        /// The nearest ancestor of type T, not counting child itself; null when there is none.
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            var parent = GetParent(child);
            while (parent != null && !(parent is T))
            {
                parent = GetParent(parent);
            }
            return parent as T;
        }

        /// <summary>
        /// The first descendant of type T, depth first; null when there is none.
        /// </summary>
        public static T FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            return FindVisualChild<T>(parent, null);
        }

        /// <summary>
        /// The first descendant of type T whose Name is name, depth first.
        /// </summary>
        public static T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject
        {
            return FindVisualChild<T>(parent, name);
        }

        private static T FindVisualChild<T>(DependencyObject parent, string name) where T : DependencyObject
        {
            if (!(parent is Visual) && !(parent is System.Windows.Media.Media3D.Visual3D))
            {
                return null;
            }
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T found && (name == null || (child as FrameworkElement)?.Name == name))
                {
                    return found;
                }
                found = FindVisualChild<T>(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static DependencyObject GetParent(DependencyObject child)
        {
            if (child == null)
            {
                return null;
            }
            DependencyObject parent = null;
            if (child is Visual || child is System.Windows.Media.Media3D.Visual3D)
            {
                parent = VisualTreeHelper.GetParent(child);
            }
            return parent ?? LogicalTreeHelper.GetParent(child);
        }
    }
}
