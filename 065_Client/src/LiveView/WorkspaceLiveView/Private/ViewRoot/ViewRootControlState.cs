/*
 * Captures the selected tree item's layout item id, which stays null when nothing is selected or
 * the item has no layout item id.
 */
using Client.LiveView.WorkspaceLiveView.ViewRoot;

namespace Client.LiveView.WorkspaceLiveView.Private.ViewRoot
{
	public class ViewRootControlState
	{
		public ViewRootControlState(TreeViewItemViewModel selectedTreeViewItem)
		{
			if (selectedTreeViewItem != null && selectedTreeViewItem.HasLayoutItemWithId)
			{
				SelectedLayoutItemId = selectedTreeViewItem.LayoutItemId;
			}
		}

		public int? SelectedLayoutItemId { get; private set; }
	}
}
