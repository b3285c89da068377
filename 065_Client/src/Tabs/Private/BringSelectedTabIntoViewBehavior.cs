/*
 * Scrolls the newly selected tab into view when the attached tab control's selection changes.
 * Changes whose original source isn't a Visual, or that leave nothing selected (index below zero),
 * are ignored, and a selection without a generated container is skipped.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telvonex.UI.Mvvm;

namespace Client.Tabs.Private;

public class BringSelectedTabIntoViewBehavior : BehaviorBase<TabControl>
{
	protected override void Initialize()
	{
		base.Initialize();
		base.AssociatedObject.SelectionChanged += OnSelectionChanged;
	}

	protected override void Uninitialize()
	{
		base.AssociatedObject.SelectionChanged -= OnSelectionChanged;
	}

	private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
	{
		if (!(e.OriginalSource is Visual) || base.AssociatedObject.SelectedIndex < 0)
		{
			return;
		}

		if (base.AssociatedObject.ItemContainerGenerator.ContainerFromIndex(base.AssociatedObject.SelectedIndex) is TabItem item)
		{
			item.BringIntoView();
		}
	}
}
