/*
 * Holds the root NodeViewModels of the tag tree and searches the trees depth-first. It finds the
 * selected node and the static tag root. Add and Remove put a node in the root list only when it
 * has no Parent. Otherwise they change the parent's Node.Children, the model collection, instead
 * of a view-model list. The search methods are lazy iterators, and each getter stops at the first
 * hit.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.Core.Logging;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags
{
    public class NodeTreeViewModel
    {
        private ObservableCollection<NodeViewModel> rootNodeModels;

        public NodeTreeViewModel()
        {
            rootNodeModels = new ObservableCollection<NodeViewModel>();
        }

        /// <summary>
        /// Each get returns a new read-only wrapper over the same list, so later changes to the
        /// roots still show through it.
        /// </summary>
        public ReadOnlyObservableCollection<NodeViewModel> RootNodeModels
        {
            get
            {
                return new ReadOnlyObservableCollection<NodeViewModel>(rootNodeModels);
            }
        }

        /// <summary>
        /// Searches each root's tree in pre-order, parent before children, and returns the first
        /// selected node. If nothing is selected, it logs a warning and returns null.
        /// </summary>
        public NodeViewModel SelectedNodeModel
        {
            get
            {
                foreach (NodeViewModel rootNodeModel in rootNodeModels)
                {
                    NodeViewModel result = FindSelectedNodeModel(rootNodeModel).FirstOrDefault();
                    if (result != null)
                    {
                        return result;
                    }
                }

                Log.Warn("Nothing is selected. Returning null from SelectedNodeModel.");
                return null;
            }
        }

        /// <summary>
        /// Returns the first node that is both static and part of the device tags. TagCache's
        /// static tag root is built with both flags set.
        /// </summary>
        public NodeViewModel TagsNodeModel
        {
            get
            {
                foreach (NodeViewModel rootNodeModel in rootNodeModels)
                {
                    NodeViewModel result = FindTags(rootNodeModel).FirstOrDefault();
                    if (result != null)
                    {
                        return result;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// For a child, only its Node is added to the parent's model Children; the view model
        /// itself is not stored here.
        /// </summary>
        public void Add(NodeViewModel nodeViewModel)
        {
            if (nodeViewModel.Parent == null)
            {
                rootNodeModels.Add(nodeViewModel);
            }
            else
            {
                var parent = nodeViewModel.Parent;
                parent.Node.Children.Add(nodeViewModel.Node);
            }
        }

        public void Remove(NodeViewModel nodeViewModel)
        {
            // Null input is ignored.
            if (nodeViewModel == null)
            {
                return;
            }

            NodeViewModel parent = nodeViewModel.Parent;
            if (parent != null)
            {
                parent.Node.Children.Remove(nodeViewModel.Node);
            }
            else
            {
                rootNodeModels.Remove(nodeViewModel);
            }
        }

        /// <summary>
        /// Only the root list is cleared; child collections of the nodes are left as they are.
        /// </summary>
        public void Clear()
        {
            rootNodeModels.Clear();
        }

        /// <summary>
        /// Because the search is lazy, FirstOrDefault in the caller stops it at the first selected
        /// node without walking the rest of the tree.
        /// </summary>
        private IEnumerable<NodeViewModel> FindSelectedNodeModel(NodeViewModel nodeModel)
        {
            if (nodeModel.IsSelected)
            {
                yield return nodeModel;
            }

            foreach (NodeViewModel child in nodeModel.Children)
            {
                foreach (NodeViewModel result in FindSelectedNodeModel(child))
                {
                    yield return result;
                }
            }
        }

        private static IEnumerable<NodeViewModel> FindTags(NodeViewModel node)
        {
            if (node.Node.IsStatic && node.Node.IsPartOfDeviceTags)
            {
                yield return node;
            }

            foreach (NodeViewModel child in node.Children)
            {
                foreach (NodeViewModel result in FindTags(child))
                {
                    yield return result;
                }
            }
        }
    }
}
