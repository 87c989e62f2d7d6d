/*
 * Adds page-wise selection moves to a ListBox and a depth-first search of the visual tree. The
 * page size is the scroll viewer's height divided by the height of the first realised item
 * container; the selection then steps that many times, wrapping at either end, and the list is
 * scrolled so the new selection shows.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
    public static class ListBoxExtensions
    {
        public static void LogicalPageUp(this ListBox listBox)
        {
            // Finds the ListBox's inner ScrollViewer, used both for its height and for scrolling.
            var scrollViewer = GetVisualChild<ScrollViewer>(listBox);

            double containerHeight = 0.0;
            foreach (var item in listBox.Items)
            {
                // ContainerFromItem returns null for items without a generated container, so the
                // loop takes the first container that exists and has non-zero height; an empty
                // list ends with height 0 and the method returns below.
                var c = listBox.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
                if (c != null && Math.Abs(c.ActualHeight - 0.0) > 0.0)
                {
                    containerHeight = c.ActualHeight;
                    break;
                }
            }

            // Number of items that fit in the viewer, for example 200 high over 20 per item gives
            // 10. If no item is realised the height stays 0 and there is no page to move by.
            if (containerHeight <= 0.0)
                return;
            var pageSize = (int)(scrollViewer.ActualHeight / containerHeight);

            // Each step wraps like the Up key: at index 0 or -1 the selection jumps to the last
            // item.
            while (pageSize-- > 0)
            {
                if (listBox.SelectedIndex <= 0)
                {
                    listBox.SelectedIndex = listBox.Items.Count - 1;
                }
                else
                {
                    listBox.SelectedIndex--;
                }
            }

            // Scrolling to the top first means ScrollIntoView then scrolls down from there to
            // bring the selection into view.
            scrollViewer.ScrollToTop();
            listBox.ScrollIntoView(listBox.Items[listBox.SelectedIndex]);
        }

        public static void LogicalPageDown(this ListBox listBox)
        {
            var scrollViewer = GetVisualChild<ScrollViewer>(listBox);

            double containerHeight = 0.0;
            foreach (var item in listBox.Items)
            {
                var c = listBox.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
                if (c != null && Math.Abs(c.ActualHeight - 0.0) > 0.0)
                {
                    containerHeight = c.ActualHeight;
                    break;
                }
            }

            if (containerHeight <= 0.0)
                return;
            // Steps wrap like the Down key, from the last item to the first, and the viewer is
            // then scrolled to the bottom before ScrollIntoView, mirroring LogicalPageUp.
            var pageSize = (int)(scrollViewer.ActualHeight / containerHeight);

            while (pageSize-- > 0)
            {
                if (listBox.SelectedIndex >= listBox.Items.Count - 1)
                {
                    listBox.SelectedIndex = 0;
                }
                else
                {
                    listBox.SelectedIndex++;
                }
            }

            scrollViewer.ScrollToBottom();
            listBox.ScrollIntoView(listBox.Items[listBox.SelectedIndex]);
        }
        /// <summary>
        /// Depth-first, pre-order: each child is tested and, if it is not a T, searched fully
        /// before its next sibling. The parent itself is never tested, and null is returned when
        /// nothing matches.
        /// </summary>
        public static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T childToReturn = default(T);

            // checking on its children
            var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < numVisuals; i++)
            {
                var item = VisualTreeHelper.GetChild(parent, i);
                var childType = item as T;
                if (childType == null)
                {
                    childToReturn = GetVisualChild<T>(item);

                    if (childToReturn != null)
                        break;
                }
                else
                {
                    childToReturn = childType;
                    break;
                }
            }

            return childToReturn;
        }
    }
}
