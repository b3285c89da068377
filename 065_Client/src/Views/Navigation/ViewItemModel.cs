/*
 * A tree node for view frames, with parent and child links and selection, expansion, exclusion and
 * highlight state. A null layout item is replaced by a root item that wraps the frame. Filtering
 * collects this node's name and the names of all its descendants.
 */
namespace Client.Views.Navigation;

using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;

using System.Collections.Generic;

using Client.Common.UI;
using Client.Views.Data;
using Client.Views.Navigation.Private;

public class ViewItemModel : Notifier, IFilterableTreeViewItem, IFilterable
{
    public ViewItemModel(ViewFrame frame, LayoutItem layoutItem)
    {
        Children = new ConcurrentObservableCollection<ViewItemModel>();
        LayoutItem = layoutItem ?? new RootLayoutItem(frame);
    }

    public LayoutItem LayoutItem
    {
        get => Get<LayoutItem>();
        set => Set(value);
    }

    public ViewFrame ViewFrame => LayoutItem?.ViewFrame;

    /// <summary>
    /// Set by callers; nothing here keeps it in step with Children.
    /// </summary>
    public ViewItemModel Parent { get; set; }

    public ConcurrentObservableCollection<ViewItemModel> Children { get; set; }

    IEnumerable<IFilterableTreeViewItem> IFilterableTreeViewItem.Children => Children;

    public bool IsHighLighted
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsExpanded
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsExcluded
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsMultiSelected
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsSelected
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsNavigatedTo
    {
        get => Get<bool>();
        set => Set(value);
    }

    public void UpdateSelection()
    {
        // Excluded nodes lose multi-selection while others keep theirs, and the walk goes on
        // through the whole subtree.
        if (IsExcluded)
        {
            IsMultiSelected = false;
        }

        foreach (var item in Children)
        {
            item.UpdateSelection();
        }
    }

    public object[] GetFilterableObjects()
    {
        // Names come in pre-order with nulls kept. For example, root A with children B (which has
        // child C) and D gives A, B, C, D.
        var filterables = new List<object> { ViewFrame?.Name };
        foreach (ViewItemModel child in Children)
        {
            filterables.AddRange(child.GetFilterableObjects());
        }

        return filterables.ToArray();
    }
}
