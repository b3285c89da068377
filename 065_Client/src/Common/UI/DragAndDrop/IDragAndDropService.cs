/*
 * Defines the drag-and-drop entry points, one per payload kind: navigation items, views, map
 * items, cameras and a single tab. Every method takes the element the drag starts from and the
 * DragDropEffects allowed. All payloads are read-only lists except the tab, which is passed as one
 * view model.
 */
using System.Collections.Generic;
using System.Windows;
using Client.Common.Cameras.Data;
using Client.Common.UI.DragAndDrop.Private;
using Client.Properties;
using Client.Tabs;
using Client.Views;
using Client.Views.Map;
using Client.Views.Tab;
using Client.Views.Tab.Navigation;
using JetBrains.Annotations;

namespace Client.Common.UI.DragAndDrop
{
    public interface IDragAndDropService
    {
        void DoDragDropNavigationItems(IReadOnlyList<NavigationItem> items, DependencyObject source, DragDropEffects effects);

        void DoDragDropViews(IReadOnlyList<ViewBase> views, DependencyObject source, DragDropEffects effects);

        void DoDragDropMapItem(IReadOnlyList<MapItemViewBase> views, DependencyObject source, DragDropEffects effects);

        void DoDragDropCameras(IReadOnlyList<CameraModel> cameras, DependencyObject source, DragDropEffects effects);

        void DoDragDropTab(ITabViewModel tab, DependencyObject source, DragDropEffects effects);
    }
}
