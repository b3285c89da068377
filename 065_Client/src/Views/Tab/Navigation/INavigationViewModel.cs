/*
 * Declares the view model behind a navigation panel. It exposes an internal root and a root item,
 * the navigated parent and item, and a selection collection typed as plain objects. Group plugins
 * are attached through Subscribe and detached with Unsubscribe. The Select methods take a navigate
 * flag that defaults to true.
 */
using System.Collections.ObjectModel;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras.Data;
using Client.Views.Data;

namespace Client.Views.Tab.Navigation;

public interface INavigationViewModel : IViewModelBase
{
    event EventHandler<DoubleClickEventArgs> DoubleClick;

    NavigationConfiguration NavigationConfiguration { get; }

    IViewModelBase Owner { get; set; }

    bool IsTreeMode { get; set; }

    bool IsLockDisabled { get; set; }

    bool IsLoadingInitialView { get; }

    /// <summary>
    /// The predicate is settable, so the check against the navigated view is supplied from outside
    /// rather than computed here.
    /// </summary>
    Func<bool> IsNavigatedViewNull { get; set; }

    bool SearchOnEnter { get; }

    NavigationItem NavigatedParent { get; set; }

    NavigationItem NavigatedItem { get; }

    NavigationItem InternalRootItem { get; }

    NavigationItem RootItem { get; }

    ObservableCollection<object> SelectedItems { get; }

    /// <summary>
    /// Because the parameter uses params, a caller may pass any number of plugins, including none.
    /// </summary>
    void Subscribe(params INavigationGroupPlugin[] treePlugins);

    void Unsubscribe();

    void SelectCamera(CameraModel camera, bool navigate = true);

    void SelectLayoutItem(LayoutItem item, bool navigate = true);

    void SelectNext(bool navigate = true);

    void SelectPrevious(bool navigate = true);

    void SelectItem(NavigationItem item, bool navigate = true);

    void ClearNavigation();

    void ClearSelection();

    void SelectAll();
}
