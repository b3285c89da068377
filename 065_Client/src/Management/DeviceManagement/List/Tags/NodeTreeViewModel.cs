/*
 * Holds the root view models of the tag tree and searches the whole hierarchy. Child nodes are
 * never stored here. Add and Remove change the parent's model Children instead, and the parent
 * NodeViewModel reacts by creating or dropping its child view model. Searches are depth-first
 * pre-order and stop at the first hit.
 */
namespace Client.Management.DeviceManagement.List.Tags;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Telvonex.Core.Logging;

public class NodeTreeViewModel
{
    private readonly ObservableCollection<NodeViewModel> rootNodeModels;

    public NodeTreeViewModel()
    {
        this.rootNodeModels = new ObservableCollection<NodeViewModel>();
    }

    /// <summary>
    /// Each access wraps the root list in a new read-only view.
    /// </summary>
    public ReadOnlyObservableCollection<NodeViewModel> RootNodeModels => new(this.rootNodeModels);

    /// <summary>
    /// Returns the first selected node in pre-order. If nothing is selected, it logs a warning and
    /// returns null.
    /// </summary>
    public NodeViewModel? SelectedNodeModel
    {
        get
        {
            foreach (NodeViewModel nodeModel in this.rootNodeModels)
            {
                using IEnumerator<NodeViewModel> enumerator = FindSelectedNodeModel(nodeModel).GetEnumerator();
                if (enumerator.MoveNext())
                {
                    return enumerator.Current;
                }
            }

            Log.Warn("Nothing is selected. Returning null from SelectedNodeModel.");
            return null;
        }
    }

    /// <summary>
    /// Finds the first node that is both IsStatic and IsPartOfDeviceTags, or null.
    /// </summary>
    public NodeViewModel? TagsNodeModel
    {
        get
        {
            foreach (NodeViewModel nodeModel in this.rootNodeModels)
            {
                using IEnumerator<NodeViewModel> enumerator = FindTags(nodeModel).GetEnumerator();
                if (enumerator.MoveNext())
                {
                    return enumerator.Current;
                }
            }

            return null;
        }
    }

    public void Add(NodeViewModel nodeViewModel)
    {
        if (nodeViewModel.Parent == null)
        {
            this.rootNodeModels.Add(nodeViewModel);
        }
        else
        {
            // The passed view model is not kept: the parent's NodeChildrenChanged builds a fresh
            // NodeViewModel for this node.
            nodeViewModel.Parent.Node.Children.Add(nodeViewModel.Node);
        }
    }

    /// <summary>
    /// A null argument is ignored.
    /// </summary>
    public void Remove(NodeViewModel? nodeViewModel)
    {
        if (nodeViewModel == null)
        {
            return;
        }

        NodeViewModel? parent = nodeViewModel.Parent;

        if (parent != null)
        {
            parent.Node.Children.Remove(nodeViewModel.Node);
        }
        else
        {
            this.rootNodeModels.Remove(nodeViewModel);
        }
    }

    public void Clear()
    {
        // Only the roots are dropped. The nodes' own Children collections are left as they are.
        this.rootNodeModels.Clear();
    }

    /// <summary>
    /// Lazy recursion, so the callers' single MoveNext walks only as far as the first match.
    /// </summary>
    private IEnumerable<NodeViewModel> FindSelectedNodeModel(NodeViewModel nodeModel)
    {
        if (nodeModel.IsSelected)
        {
            yield return nodeModel;
        }

        foreach (NodeViewModel childNodeModel in nodeModel.Children)
        {
            foreach (NodeViewModel foundNodeModel in FindSelectedNodeModel(childNodeModel))
            {
                yield return foundNodeModel;
            }
        }
    }

    private static IEnumerable<NodeViewModel> FindTags(NodeViewModel node)
    {
        if (node.Node.IsStatic && node.Node.IsPartOfDeviceTags)
        {
            yield return node;
        }

        foreach (NodeViewModel childNode in node.Children)
        {
            foreach (NodeViewModel foundNode in FindTags(childNode))
            {
                yield return foundNode;
            }
        }
    }
}
