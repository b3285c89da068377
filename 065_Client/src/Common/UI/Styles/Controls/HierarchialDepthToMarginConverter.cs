/*
 * Turns a TreeViewItem into a left margin that indents it by its nesting level. The margin is 20
 * pixels per level below the top, plus a fixed 4: depth 1 gives 4 and depth 3 gives (3−1)×20+4 =
 * 44. Depth counts the item itself and every TreeViewItem above it in the visual tree until a
 * TreeView is reached.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Client.Common.UI.Styles.Controls
{
    public class HierarchialDepthToMarginConverter : IValueConverter
    {
        private const int MarginPerDepth = 20;

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // A value that is not a TreeViewItem, or an item with no TreeView above it, has depth
            // 0 and gets a left margin of −16.
            return
                new Thickness(
                    ((GetDepth(value as TreeViewItem) - 1)*MarginPerDepth) + 4,
                    0,
                    0,
                    0);
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static int GetDepth(TreeViewItem item)
        {
            DependencyObject parent = item;
            int depth = 0;

            // Walks the visual tree rather than the logical one, so other elements between items
            // are passed over and only TreeViewItem ancestors add to the count.
            while (parent != null)
            {
                if (parent is TreeView)
                {
                    return depth;
                }

                if (parent is TreeViewItem)
                {
                    depth++;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }

            return 0;
        }
    }
}
