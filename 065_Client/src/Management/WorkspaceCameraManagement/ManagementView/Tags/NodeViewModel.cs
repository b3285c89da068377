/*
 * Mirrors a Node tree as a tree of view models for a tree view. Each view model builds view models
 * for its node's children when it is created, each child holding it as Parent, and sorts them
 * through the default collection view of the read-only child list. Later single-item adds and
 * removes on the node's Children are copied into the view-model list. A rename of a node makes its
 * parent re-sort, and expanding a node also expands every ancestor up to the root.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Data;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Client.Common.Flyout;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Common.RenderWindow;
using Client.Management.WorkspaceCameraManagement.ManagementView.Tags.Commands;
using Client.Management.WorkspaceCameraManagement.ManagementView.Tags.Validators;
using Client.Properties;
using WindowsClientApi.Common;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags
{
    public class NodeViewModel : ViewModelBase
    {
        private readonly ObservableCollection<NodeViewModel> children;
        private readonly ReadOnlyObservableCollection<NodeViewModel> readOnlyChildren;
        private readonly PropertyObserver<Node> nameObserver;

        public NodeViewModel(Node node) : this(node, null)
        {
        }

        public NodeViewModel(Node node, NodeViewModel parent)
        {
            Node = node;
            Parent = parent;
            // Building the children here recurses down the whole subtree, so one constructor call
            // on a root wraps every descendant.
            this.children = new ObservableCollection<NodeViewModel>(node.Children.Select(child => new NodeViewModel(child, this)));
            this.readOnlyChildren = new ReadOnlyObservableCollection<NodeViewModel>(this.children);
            // The sort is attached to the default view of the read-only wrapper, not to the inner
            // list, and SortChildren refreshes that same view, so both must keep using
            // readOnlyChildren.
            var collectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(this.readOnlyChildren);
            collectionView.CustomSort = new NodeViewModelComparer();
            // Runs NodeNameChanged whenever Node.Name changes, so a renamed node moves to its
            // sorted place among its siblings.
            this.nameObserver = new PropertyObserver<Node>(Node)
                .RegisterHandler(n => n.Name, this.NodeNameChanged);

            // Subscribed after the initial children are built, so only later changes reach
            // NodeChildrenChanged.
            Node.Children.CollectionChanged += NodeChildrenChanged;
        }

        public Node Node { get; private set; }

        public ReadOnlyObservableCollection<NodeViewModel> Children
        {
            get { return this.readOnlyChildren; }
        }

        public NodeViewModel Parent { get; private set; }

        public bool IsExpanded
        {
            get { return Property(() => IsExpanded); }
            set
            {
                // Expanding a node with no child view models is ignored and the old value stays;
                // collapsing is always stored.
                if (value && this.children.Count == 0)
                {
                    return;
                }

                Property(() => IsExpanded, value);
                // Expansion climbs the tree: setting it on a grandchild sets the parent, whose
                // setter then sets the grandparent, and so on up to the root.
                if (value && Parent != null)
                {
                    Parent.IsExpanded = true;
                }
            }
        }

        public bool IsSelected
        {
            get { return Property(() => IsSelected); }
            set { Property(() => IsSelected, value); }
        }

        public bool IsRootNode
        {
            get { return Parent == null; }
        }

        public void SortChildren()
        {
            CollectionViewSource.GetDefaultView(this.readOnlyChildren).Refresh();
        }

        private void NodeChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only adds and removes of exactly one item are mirrored; Replace, Move and
                    // Reset fall through the switch and change nothing.
                    Asserter.Requires(e.NewItems.Count == 1);
                    this.children.Add(new NodeViewModel((Node)e.NewItems[0], this));
                    // The new child makes the list non-empty, so the leaf guard in IsExpanded lets
                    // this expansion through.
                    IsExpanded = true;
                    SortChildren();
                    break;
                case NotifyCollectionChangedAction.Remove:
                    Asserter.Requires(e.OldItems.Count == 1);
                    // Finds the wrapper by reference to the removed Node; Single throws if there
                    // is none or more than one.
                    this.children.Remove(this.children.Single(viewModel => viewModel.Node == e.OldItems[0]));
                    break;
            }
        }

        private void NodeNameChanged(Node node)
        {
            // A root node has no parent list to re-sort.
            if (!IsRootNode)
            {
                this.Parent.SortChildren();
            }
        }
    }
}
