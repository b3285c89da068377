/*
 * Compares an open container's layout with a saved view frame, item by item, to decide whether the
 * layout changed. It also defines ReplaceData, which carries a view being replaced together with
 * its optional camera, view or map item.
 */
namespace Client.Views.Navigation.Private
{
    using System;
    using System.IO.Packaging;
    using System.Linq;

    using Telvonex.UI.Mvvm;

    using Client.Common.Cameras.Data;
    using Client.LiveView.Views.Data;
    using Client.Views.Map;

    internal static class ViewModelServiceHelper
    {
        public static bool HasLayoutChanged(ContainerViewBase container, ContainerViewFrame viewFrame)
        {
            // A differing count already counts as a change; for example, 4 children against 3
            // layout items returns true.
            if (container.Children.Count != viewFrame.LayoutItems.Count)
            {
                return true;
            }

            // Check layout items.
            for (int i = 0; i < Math.Min(container.Children.Count, viewFrame.LayoutItems.Count); i++)
            {
                // The counts are equal here, so Math.Min is just that count and the items pair up
                // by index.
                if (HasLayoutItemChanged(container.Children[i].LayoutItem, viewFrame.LayoutItems[i]))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool HasLayoutItemChanged(LayoutItem oldItem, LayoutItem newItem)
        {
            // Each overload returns false unless both items have its type. Items of different
            // types, or of none of the three types, therefore count as unchanged.
            return HasLayoutItemChanged(oldItem as GridLayoutItem, newItem as GridLayoutItem)
                   || HasLayoutItemChanged(oldItem as SalvoLayoutItem, newItem as SalvoLayoutItem)
                   || HasLayoutItemChanged(oldItem as MapLayoutItem, newItem as MapLayoutItem);
        }

        public static bool HasLayoutItemChanged(GridLayoutItem oldItem, GridLayoutItem newItem)
        {
            return oldItem != null
                && newItem != null
                && (oldItem.Height != newItem.Height
                    || oldItem.Width != newItem.Width
                    || oldItem.Column != newItem.Column
                    || oldItem.Row != newItem.Row);
        }

        public static bool HasLayoutItemChanged(SalvoLayoutItem oldItem, SalvoLayoutItem newItem)
        {
            return oldItem != null && newItem != null && oldItem.LayoutIndex != newItem.LayoutIndex;
        }

        public static bool HasLayoutItemChanged(MapLayoutItem oldItem, MapLayoutItem newItem)
        {
            // Positions count as changed only beyond 0.01 on either axis: PosX 0.500 to 0.505 is
            // unchanged, while 0.50 to 0.52 is changed.
            return oldItem != null && newItem != null && (Math.Abs(oldItem.PosX - newItem.PosX) > 0.01
                                                          || Math.Abs(oldItem.PosY - newItem.PosY) > 0.01);
        }
    }

    /// <summary>
    /// ViewToReplace is fixed at construction; the other three properties are set afterwards and
    /// may stay null.
    /// </summary>
    internal class ReplaceData
    {
        public ReplaceData(ViewBase viewToReplace)
        {
            this.ViewToReplace = viewToReplace;
        }

        public ViewBase ViewToReplace { get; }

        public CameraModel Camera { get; set; }

        public ViewItemModel View { get; set; }

        public MapItemViewBase MapItem { get; set; }
    }
}
