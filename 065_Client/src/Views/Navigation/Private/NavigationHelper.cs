/*
 * Static helpers that walk the Parent chain of view models to decide how navigation moves in maps
 * and grids. In a map, the tab navigates to the selected item or items. In a grid, a child expands
 * in place: its IsExpanded flag is toggled and its siblings are hidden at every enclosing grid
 * level. A HotSpotViewModel can sit between a grid and its child, so the climbing code steps over
 * one when it finds it. IsNavigationStop marks the ancestors where back and forward lookups stop.
 */
namespace Client.Views.Navigation.Private
{
  using System.Linq;
  using System.Windows;

  using Client.Views.Data;
  using Client.Views.Grid;
  using Client.Views.HotSpot;
  using Client.Views.Map;
  using Client.Views.Map.Cameras;

  using Telvonex.UI.Mvvm.ConcurrentObservableCollection;

  internal static class NavigationHelper
  {
    public static bool NavigateInMap(ViewBase item, NavigationTabViewModelBase tab)
    {
      // Only a map item that differs from the tab's current view is handled; anything else falls
      // through to GoBack.
      if (item is MapItemViewBase mapItem && tab.NavigatedView != item)
      {
        var mapViewModel = (MapViewModel)mapItem.Parent;
        var navigatedTo = mapViewModel.Children.Where(m => m.IsSelected).ToList();
        
        // Only the count of selected items in the parent map matters, not whether this item is one
        // of them. With two or more selected, a layout built from all their frames is opened.
        if (navigatedTo.Count > 1)
        {
          var layoutItem = ViewFrameCreator.CreateLayoutItem(mapViewModel.ViewFrame.ServerId, navigatedTo.Select(c => c.ViewFrame).ToList());
          tab.NavigateAsync(layoutItem, true).FailOnFaulted();
        }
        else 
        {
          // With zero or one item selected, a camera item navigates to its camera and any other
          // item navigates to its own layout item.
          if (mapItem is CameraMapItemViewModel cameraHotspotVM)
          {
            tab.NavigateAsync(cameraHotspotVM.ViewFrame.Camera, true).FailOnFaulted();
          }
          else
          {
            tab.NavigateAsync(mapItem.LayoutItem, true).FailOnFaulted();
          }
        }

        return true;
      }

      return tab.GoBack(null);
    }

    public static bool NavigateInGrid(ViewBase model, ViewBase superParent)
    {
      // Example: for grid, then hotspot, then inner, the hotspot becomes the child whose siblings
      // are hidden, and the grid becomes the parent. A null inner model leaves the parent null, so
      // the method returns false.
      var innerModel = GetInner(model, superParent);
      var parent = innerModel?.Parent;
      var child = innerModel;
      if (parent is HotSpotViewModel)
      {
        child = parent;
        parent = innerModel.Parent?.Parent;
      }

      if (!(parent is GridViewModel gridViewModel))
      {
        return false;
      }

      innerModel.IsExpanded = !innerModel.IsExpanded;
      // Expanding hides the siblings with Hidden, which still reserves their layout space;
      // collapsing sets them back to Visible.
      SetVisibility(gridViewModel, child, innerModel.IsExpanded ? Visibility.Hidden : Visibility.Visible);

      return true;
    }

    public static bool NavigateBack(ViewBase navigatedView)
    {
      if (!(navigatedView is ContainerViewBase))
      {
        return false;
      }

      // Because the found child is expanded, NavigateInGrid toggles it back to collapsed and shows
      // its siblings again.
      var expandedChild = NavigationHelper.GetExpandedChild(navigatedView);
      if (expandedChild == null)
      {
        return false;
      }

      return NavigationHelper.NavigateInGrid(expandedChild, navigatedView);
    }

    /// <summary>
    /// Recurses upward. At each grid level it sets every child except the one on the path, then
    /// climbs to the enclosing grid, stepping over a hotspot, so that the whole path from the
    /// expanded item to the top stays visible.
    /// </summary>
    public static void SetVisibility(GridViewModel parent, ViewBase toIgnore, Visibility visibility)
    {
      foreach (var child in parent.Children.Where(c => c != toIgnore))
      {
        child.Visibility = visibility;
      }

      var parentParent = parent.Parent;
      toIgnore = parent;
      if (parentParent is HotSpotViewModel hotSpotWithMagnification)
      {
        parentParent = hotSpotWithMagnification.Parent;
        toIgnore = hotSpotWithMagnification;
      }

      if (parentParent is GridViewModel gridViewModel)
      {
        SetVisibility(gridViewModel, toIgnore, visibility);
      }
    }

    /// <summary>
    /// Returns the nearest ancestor with IsNavigationStop, or else the root. It returns null when
    /// the model is null or is itself the root.
    /// </summary>
    public static ViewBase GetOuter(ViewBase model)
    {
      var outerModel = NavigationHelper.GetBackViewModelInternal(model);
      if (outerModel != model)
      {
        return outerModel;
      }
      
      return null;
    }

    public static ViewBase GetInner(ViewBase inner, ViewBase outer)
    {
      // Returns the highest ancestor of the target (the target included) that has IsNavigationStop
      // and sits below outer. It returns null if there is none or if the target is outer.
      return GetForwardViewModelInternal(inner, outer, null);
    }

    /// <summary>
    /// Depth-first search: a hotspot is replaced by its current view, and a container returns the
    /// first expanded descendant in child order. Only when no descendant is expanded does the
    /// container return itself, if it is expanded.
    /// </summary>
    public static ViewBase GetExpandedChild(ViewBase view)
    {
      if (view is HotSpotViewModel hotSpotVm)
      {
        view = hotSpotVm.CurrentViewModel;
      }
      
      if (view == null)
      {
        return null;
      }

      if (!(view is ContainerViewBase container))
      {
        return view.IsExpanded ? view : null;
      }

      var childResult = container.Children.Select(GetExpandedChild)
                                          .FirstOrDefault(v => v != null);
      
      if (childResult != null)
      {
        return childResult;
      }

      return view.IsExpanded ? view : null;
    }

    private static ViewBase GetBackViewModelInternal(ViewBase model)
    {
      if (model == null)
      {
        return null;
      }

      if (model.Parent == null)
      {
        return model;
      }

      if (model.Parent.IsNavigationStop)
      {
        return model.Parent;
      }

      return GetBackViewModelInternal(model.Parent);
    }

    private static ViewBase GetForwardViewModelInternal(ViewBase target, ViewBase from, ViewBase forward)
    {
      // The root is never remembered as a stop, because the walk ends there before it is checked.
      if (target?.Parent == null)
      {
        return forward;
      }

      if (target == from)
      {
        return forward;
      }

      // Example: with outer A, then B as a stop, then C, then target D as a stop, the walk
      // remembers D, then B, and returns B on reaching A.
      return GetForwardViewModelInternal(target.Parent, from, target.IsNavigationStop ? target : forward);
    }
  }
}
