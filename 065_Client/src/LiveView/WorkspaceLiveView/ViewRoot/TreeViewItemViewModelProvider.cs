/*
 * Builds a tree of view models from a root view frame. The root node comes from the parameterless
 * factory, and every layout item below it gets a node from the layout-item factory, with Parent
 * set. Group frames get their own children built recursively. Layout items whose view frame denies
 * access are skipped together with their whole subtree.
 */
using System;
using System.Collections.Generic;
using Client.LiveView.Views.Data;

namespace Client.LiveView.WorkspaceLiveView.ViewRoot
{
    public class TreeViewItemViewModelProvider : ITreeViewItemViewModelProvider
    {
        private readonly Func<TreeViewItemViewModel> treeViewItemProvider;
        private readonly Func<LayoutItem, TreeViewItemViewModel> treeViewItemWithLayoutItemProvider;

        public TreeViewItemViewModelProvider(Func<TreeViewItemViewModel> treeViewItemProvider, Func<LayoutItem, TreeViewItemViewModel> treeViewItemWithLayoutItemProvider)
        {
            this.treeViewItemProvider = treeViewItemProvider;
            this.treeViewItemWithLayoutItemProvider = treeViewItemWithLayoutItemProvider;

        }
        public TreeViewItemViewModel Create(RootViewFrame rootViewFrame)
        {
            var rootItem = treeViewItemProvider();
            var children = CreateItems(rootViewFrame, rootItem, l => true);
            rootItem.AddNewChildren(children);
            return rootItem;
        }

        public TreeViewItemViewModel CreateEmpty()
        {
            return treeViewItemProvider();
        }

        private IEnumerable<TreeViewItemViewModel> CreateItems(FolderViewFrame viewFrameParent, TreeViewItemViewModel parent, Func<LayoutItem, bool> predicate)
        {
            var result = new List<TreeViewItemViewModel>();
            foreach (var layoutItem in viewFrameParent.LayoutItems)
            {
                // A null view frame makes the comparison null rather than false, so items without
                // a frame are kept.
                if (layoutItem.ViewFrame?.HasAccess == false) continue;
                
                var item = treeViewItemWithLayoutItemProvider(layoutItem);
                // Parent is set before the children are built, so every descendant can walk up to
                // the root.
                item.Parent = parent;

                var folder = layoutItem.ViewFrame as GroupViewFrame;
                if (folder != null)
                {
                    var children = CreateItems(folder, item, predicate);
                    // The node is filled before it is added to the result. Nothing here calls
                    // Initialize, so no event handlers are attached yet.
                    item.AddNewChildren(children);
                }
                result.Add(item);
            }
            return result;
        }
    }
}
