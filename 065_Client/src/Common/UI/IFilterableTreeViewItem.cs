/*
 * A filterable tree item exposing its children, expanded and excluded flags, and a selection
 * update.
 */
using System.Collections.Generic;
using Telvonex.UI.Mvvm;

namespace Client.Common.UI
{
    public interface IFilterableTreeViewItem : IFilterable
    {
        IEnumerable<IFilterableTreeViewItem> Children { get; }
        bool IsExpanded { get; set; }
        bool IsExcluded { get; set; }
        void UpdateSelection();
    }
}
