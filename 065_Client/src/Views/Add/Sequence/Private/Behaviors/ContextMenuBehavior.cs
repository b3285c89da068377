/*
 * Maintains the menu items for a context menu over the sequence editor, whose DataContext must be
 * an AddSequenceTabViewModel. When the menu opens, it climbs from the clicked element's ViewBase
 * to the entry directly under the tab's NavigatedView. It flags that entry with IsContextMenuOpen
 * and rebuilds the bound MenuItems: a quality submenu for camera views, followed by a remove
 * entry. targetItem carries the entry from the opening handler to the closing handler, and the
 * flag is also cleared on detach.
 */
using Client.Common.Telemetering;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.UIHelpers;
using Client.Properties;
using System.Windows;
using System.Windows.Controls;
using Telvonex.UI.Mvvm;
using Client.Common.UI;
using System.Collections.ObjectModel;
using Client.Common.UI.Controls.Streaming;
using Client.Views.Cameras;
using CameraViewModel = Client.Views.Cameras.CameraViewModel;
using Client.Views.Tab;
using Client.Views.Tab.Navigation;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Views.Add.Sequence.Private.Behaviors
{
	internal class ContextMenuBehavior : BehaviorBase<FrameworkElement>
	{
		public ObservableCollection<MenuItemViewModel> MenuItems
		{
			get => (ObservableCollection<MenuItemViewModel>)GetValue(MenuItemsProperty);
			set => SetValue(MenuItemsProperty, value);
		}

		protected override void Initialize()
		{
			base.Initialize();
			AssociatedObject.ContextMenuOpening += OnContextMenuOpening;
			AssociatedObject.ContextMenuClosing += OnContextMenuClosing;
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();
			AssociatedObject.ContextMenuOpening -= OnContextMenuOpening;
			AssociatedObject.ContextMenuClosing -= OnContextMenuClosing;

			// The flag is cleared here too, because a behavior detached while its menu is open
			// gets no closing event.
			if (targetItem?.IsContextMenuOpen ?? false)
			{
				targetItem.IsContextMenuOpen = false;
			}
		}

		private void UpdateContextMenuItems(ViewBase item)
		{
			// MenuItems is cleared before any check, so it must already be bound when a menu
			// opens. A click with no target, or with the wrong DataContext, then leaves the menu
			// empty rather than showing the previous entry's items.
			MenuItems.Clear();
			if (item == null || AssociatedObject?.DataContext is not AddSequenceTabViewModel tab)
				return;

			if (item is CameraViewModel)
				MenuItems.Add(AddQualityMenuItems(item));

			// Remove runs the tab's DeleteCommand with no parameter, so it acts on whatever that
			// command treats as current, not directly on the item passed in.
			MenuItems.Add(new MenuItemViewModel(Resources.AddGridTabViewModel_RemoveView, UserInteractionTelemetryResources.RemoveView, o => tab.DeleteCommand.Execute(null), o => tab.DeleteCommand.CanExecute(null)));
		}

		private static MenuItemViewModel AddQualityMenuItems(ViewBase item)
		{
			// Builds one group with four children (Auto, High, Medium, Low), each bound to the
			// same view item.
			return new MenuItemViewModel(Resources.Quality_Group)
			{
				Items =
				{
					CreateQualityMenuItem(item, Resources.Automatic, UserInteractionTelemetryResources.StreamingProfileAutomatic, QualityLevel.Auto),
					CreateQualityMenuItem(item,  Resources.Quality_High, UserInteractionTelemetryResources.StreamingProfileHigh, QualityLevel.High),
					CreateQualityMenuItem(item,  Resources.Quality_Medium, UserInteractionTelemetryResources.StreamingProfileMedium, QualityLevel.Medium),
					CreateQualityMenuItem(item,  Resources.Quality_Low, UserInteractionTelemetryResources.StreamingProfileLow, QualityLevel.Low),
				}
			};
		}

		private static MenuItemViewModel CreateQualityMenuItem(ViewBase item, string title, string telemetryName, QualityLevel quality)
		{
			// IsCheckedFunc reads LayoutItem.ForcedQuality when asked. The check mark therefore
			// follows the entry's current forced quality, including changes made after the menu
			// was built.
			return new MenuItemViewModel(title, telemetryName, o => StreamingProfileHelper.SetForcedQualityInEditView(item, quality))
			{
				IsCheckedFunc = () => item.LayoutItem.ForcedQuality == quality
			};
		}

		private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			if (AssociatedObject?.DataContext is not AddSequenceTabViewModel tab)
				return;

			// Starts from the deepest ViewBase found through DataContext above the element that
			// was actually clicked.
			var target = DataBindingHelper.FindDataContextParent<ViewBase>(e.OriginalSource as FrameworkElement);
			// Climbs until the parent is NavigatedView. For example, a camera inside a grid entry
			// of the sequence resolves to that grid entry. If the chain ends without meeting
			// NavigatedView, the topmost ViewBase is used.
			while (target?.Parent != null && target.Parent != tab.NavigatedView)
				target = target?.Parent;

			targetItem = target;
			if (targetItem != null)
				targetItem.IsContextMenuOpen = true;

			// Called even when targetItem is null, so that stale items from an earlier opening are
			// removed.
			UpdateContextMenuItems(targetItem);
		}

		private void OnContextMenuClosing(object sender, ContextMenuEventArgs e)
		{
			if (targetItem == null)
				return;

			targetItem.IsContextMenuOpen = false;
		}

		private static readonly DependencyProperty MenuItemsProperty = DependencyProperty.Register("MenuItems", typeof(ObservableCollection<MenuItemViewModel>), typeof(ContextMenuBehavior));
		private ViewBase targetItem;
	}
}
