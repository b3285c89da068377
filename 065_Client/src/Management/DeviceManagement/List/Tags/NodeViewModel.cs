/*
 * View model for one tree node that keeps a sorted, read-only list of child view models in step
 * with the model's Children. The constructor builds the whole subtree recursively. It then
 * installs a custom sort on the default collection view and subscribes to child-collection and
 * name changes. Expanding a node also expands its ancestors.
 */
namespace Client.Management.DeviceManagement.List.Tags;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.NaturalSorting;

public class NodeViewModel : ViewModelBase
{
    private readonly ObservableCollection<NodeViewModel> children;
    private readonly ReadOnlyObservableCollection<NodeViewModel> readOnlyChildren;
    private readonly PropertyObserver<Node> nameObserver;

    public NodeViewModel(Node node) : this(node, null) { }

    public NodeViewModel(Node node, NodeViewModel? parent)
    {
        this.Node = node;
        this.Parent = parent;
        // Building each child with this as its parent creates the entire subtree at once.
        this.children = new ObservableCollection<NodeViewModel>(node.Children.Select(child => new NodeViewModel(child, this)));
        this.readOnlyChildren = new ReadOnlyObservableCollection<NodeViewModel>(this.children);

        // WPF shares one default view per collection, so sorting it here affects every control
        // bound to Children.
        System.Windows.Data.ListCollectionView view = (System.Windows.Data.ListCollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(this.readOnlyChildren);
        view.CustomSort = new NodeViewModelComparer();

        this.nameObserver = new PropertyObserver<Node>(this.Node).RegisterHandler(n => n.Name, NodeNameChanged);
        this.Node.Children.CollectionChanged += NodeChildrenChanged;
    }

    public Node Node { get; private set; }

    public ReadOnlyObservableCollection<NodeViewModel> Children => this.readOnlyChildren;

    public NodeViewModel? Parent { get; private set; }

    public bool IsExpanded
    {
        get => Property(() => this.IsExpanded);
        set
        {
            // A node without children cannot expand. Collapsing is always allowed.
            if (value && this.children.Count == 0)
            {
                return;
            }

            Property(() => this.IsExpanded, value);

            if (value && this.Parent != null)
            {
                // Expanding propagates up, so the whole path from the root to this node becomes
                // visible.
                this.Parent.IsExpanded = true;
            }
        }
    }

    public bool IsSelected { get => Property(() => this.IsSelected); set => Property(() => this.IsSelected, value); }

    public bool IsRootNode => this.Parent == null;

    public void SortChildren()
    {
        System.Windows.Data.CollectionViewSource.GetDefaultView(this.readOnlyChildren).Refresh();
    }

    private void NodeChildrenChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Only single-item Add and Remove are handled. Other actions leave the child view models
        // unchanged.
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                Asserter.Requires(e.NewItems!.Count == 1);
                this.children.Add(new NodeViewModel((Node)e.NewItems[0]!, this));
                // Expanding after the add succeeds because the child list is no longer empty. The
                // re-sort puts the new child in comparer order.
                IsExpanded = true;
                SortChildren();
                break;
            case NotifyCollectionChangedAction.Remove:
                Asserter.Requires(e.OldItems!.Count == 1);
                // The child is matched by reference to the removed Node. Single throws unless
                // exactly one view model wraps it.
                this.children.Remove(this.children.Single(viewModel => viewModel.Node == e.OldItems[0]));
                break;
        }
    }

    private void NodeNameChanged(Node node)
    {
        if (!this.IsRootNode)
        {
            // A rename can change this node's sort position, so the parent's view reapplies its
            // comparer. Root nodes have no parent list to re-sort.
            this.Parent!.SortChildren();
        }
    }
}
