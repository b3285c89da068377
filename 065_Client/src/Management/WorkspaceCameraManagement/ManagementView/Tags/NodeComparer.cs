using System.Collections;
using Client.Common.UI.Controls.NaturalSorting;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags
{
    /// <summary>
    /// Orders the tag tree: the fixed groups (IsStatic) before the tags, each by name as Explorer sorts names.
    /// </summary>
    public class NodeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            var first = (Node)x;
            var second = (Node)y;
            if (first.IsStatic != second.IsStatic)
            {
                return first.IsStatic ? -1 : 1;
            }

            return new ComparableName(first.Name).CompareTo(new ComparableName(second.Name));
        }
    }
}
