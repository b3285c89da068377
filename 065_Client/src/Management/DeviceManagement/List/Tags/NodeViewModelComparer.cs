using System.Collections;

namespace Client.Management.DeviceManagement.List.Tags
{
    /// <summary>
    /// Orders node view models as <see cref="NodeComparer"/> orders their nodes.
    /// </summary>
    public class NodeViewModelComparer : IComparer
    {
        private readonly NodeComparer nodeComparer = new NodeComparer();

        public int Compare(object x, object y)
        {
            return nodeComparer.Compare(((NodeViewModel)x).Node, ((NodeViewModel)y).Node);
        }
    }
}
