/*
 * Declares a plugin contract for one group in the navigation tree. Start and Stop bracket the
 * plugin's active period. Add, remove, edit and drop each come as a side-effect-free Can query
 * paired with an action that takes the same target arguments plus the owning view model.
 */
using Telvonex.UI.Mvvm;
using Client.Views.Data;

namespace Client.Views.Tab.Navigation;

public interface INavigationGroupPlugin
{
    /// <summary>
    /// Settable delegate whose argument is itself a callback handed a NavigationTreeChanger. The
    /// plugin does not edit the tree directly; edits go through whatever delegate was assigned
    /// here.
    /// </summary>
    Action<Action<NavigationTreeChanger>> ChangeTree { get; set; }

    string SortProperty { get; }

    string TelemetryName { get; }

    bool ForceServerRoot { get; set; }

    void Start();

    void Stop();

    /// <summary>
    /// T is restricted to ViewFrame types, so the same parent can be asked about each frame type
    /// separately.
    /// </summary>
    bool CanAdd<T>(NavigationItem parent) where T : ViewFrame;

    void Add<T>(IViewModelBase owner, NavigationItem parent) where T : ViewFrame;

    bool CanRemove(IEnumerable<NavigationItem> items);

    Task RemoveAsync(IViewModelBase owner, IEnumerable<NavigationItem> items);

    bool CanEdit(NavigationItem item);

    Task EditAsync(IViewModelBase owner, NavigationItem item);

    /// <summary>
    /// The index gives the insertion point among the parent's children, and items is read-only so
    /// the query cannot reorder it.
    /// </summary>
    bool CanDrop(NavigationItem parent, int index, IReadOnlyList<NavigationItem> items);

    void Drop(IViewModelBase owner, NavigationItem parent, int index, IReadOnlyList<NavigationItem> items);
}
