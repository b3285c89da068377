/*
 * Builds the right-click menu of a camera list box, offering to show cameras on each available
 * screen and on each decoder of the relevant servers, plus a name-edit entry. The menu is built
 * once at attach time with every entry collapsed. On each ContextMenuOpening the row under the
 * pointer is stored in targetItem, the menu is rebuilt so the decoder entries match that camera's
 * server, and the entries are shown. The screen and decoder commands read targetItem and the view
 * model's SelectedItems when they run, so they act on the whole multi-selection when there is one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CA.Core.Properties;
using Client.Common.Cameras.Data;
using Client.Common.RubicDecoder;
using Client.Common.UI;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Properties;
using Client.Tabs;
using Client.Views.Data;
using Client.Views.Navigation.Commands;
using Client.Views.Navigation.Tree.Cameras;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Views.Navigation.Private.Behaviors
{
	public class CameraItemContextMenuBehavior : Telvonex.UI.Mvvm.BehaviorBase<ListBox>
	{
		private readonly IMoveTabService moveTabService;
		private readonly IOpenTabService openTabService;
		private readonly IDecoderService decoderService;
		private readonly ICommand openViewOnScreenCommand;
		private readonly ICommand openViewOnDecoderCommand;
		private readonly ICommand editCommand;
		private MenuItem editMenuItem;

		/// <summary>
		/// Set on every menu opening and null when the menu opens over something that is not a
		/// camera row; both commands return early when its Camera is null.
		/// </summary>
		private CameraItemModel targetItem;

		/// <summary>
		/// The edit command is created once with empty options, and the camera it edits comes from
		/// editMenuItem.CommandParameter, which is set on each opening.
		/// </summary>
		public CameraItemContextMenuBehavior()
		{
			moveTabService = Telvonex.DependencyInjection.ServiceResolver.Resolve<IMoveTabService>();
			openTabService = Telvonex.DependencyInjection.ServiceResolver.Resolve<IOpenTabService>();
			decoderService = Telvonex.DependencyInjection.ServiceResolver.Resolve<IDecoderService>();
			var editNameCommandFactory = Telvonex.DependencyInjection.ServiceResolver.Resolve<Func<CommandOptions, EditCameraNameCommand>>();
			openViewOnScreenCommand = new Telvonex.UI.Mvvm.RelayCommand(OpenCameraOnScreen);
			openViewOnDecoderCommand = new Telvonex.UI.Mvvm.RelayCommandAsync(OpenCamerasOnDecoderAsync);
			editCommand = editNameCommandFactory(CreateCommandOptions());
		}

		protected override void Initialize()
		{
			base.Initialize();

			// Supplies an empty menu when the markup defines none, so the item list can be cleared
			// and filled below.
			if (AssociatedObject.ContextMenu == null)
			{
				AssociatedObject.ContextMenu = new ContextMenu();
			}

			AssociatedObject.ContextMenuOpening += OnContextMenuOpening;
			// This first build runs with targetItem null, so decoder entries appear only for a
			// multi-selection, and all entries stay collapsed until an opening over a camera shows
			// them.
			UpdateContextMenuItems();
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();

			AssociatedObject.ContextMenuOpening -= OnContextMenuOpening;
		}

		/// <summary>
		/// Clears and recreates every entry in a fixed order: screens, decoders, an optional
		/// separator, then edit; for example, two screens and one decoder give five items. Because
		/// editMenuItem is a new object after each call, its CommandParameter must be set
		/// afterwards.
		/// </summary>
		private void UpdateContextMenuItems()
		{
			AssociatedObject.ContextMenu.Items.Clear();

			var screens = moveTabService.GetPossibleScreens(AssociatedObject);

			foreach (var screen in screens)
			{
				var items = AssociatedObject.ContextMenu.Items;
				// Screen indexes start at zero and headers show them from one, so index 0 is
				// labelled 1.
				var header = Resources.ViewGroupsControl_ShowOn.FormatUI(screen.Index + 1);
				var menuItem = new MenuItem
				{
					Header = header,
					Command = openViewOnScreenCommand,
					Visibility = Visibility.Collapsed,
					CommandParameter = screen,
					ToolTip = new ScreenToolTip(screen)
				};
				items.Add(menuItem);
			}

			var selectionAwareData = AssociatedObject.DataContext as CameraNavigationViewModel;
			var decoders = new List<DecoderModel>();
			// With a multi-selection, decoders are gathered once per distinct server, taking the
			// first selected camera of each server. Selected items that are not CameraItemModel
			// are skipped.
			if (selectionAwareData?.SelectedItems?.Count > 1)
			{
				// Decoders depend only on ServerId, so one camera per server is enough: selecting
				// A and B on server 1 and C on server 2 queries servers 1 and 2 once each.
				var iter = selectionAwareData.SelectedItems.OfType<CameraItemModel>().GroupBy(item => item.Camera.ServerId).Select(groups => groups.First());
				foreach (var item in iter)
				{
					decoders.AddRange(decoderService.GetDecoders(new[] { ((CameraItemModel)item).Camera.ServerId }));
				}
			}
			else if (targetItem?.Camera != null)
			{
				decoders.AddRange(decoderService.GetDecoders(new[] { targetItem.Camera.ServerId }));
			}

			foreach (var decoder in decoders)
			{
				// Decoders that are not connected, or whose maintenance status is not Ok, stay
				// listed but disabled; the tooltip still shows on them.
				MenuItem menuItem = new MenuItem
				{
					Header = Resources.Decoder_ShowOn.FormatUI(decoder.Name),
					Command = openViewOnDecoderCommand,
					Visibility = Visibility.Collapsed,
					CommandParameter = decoder,
					ToolTip = decoderService.GetDecoderTooltip(decoder, null),
					IsEnabled = decoder.NetworkStatus == NetworkStatus.Connected &&
								decoder.MaintenanceStatus == MaintenanceStatus.Ok
				};

				ToolTipService.SetShowOnDisabled(menuItem, true);
				AssociatedObject.ContextMenu.Items.Add(menuItem);
			}

			// A separator is added only when screen or decoder entries sit above the edit entry.
			if (screens.Count > 0 || decoders.Count > 0)
			{
				AssociatedObject.ContextMenu.Items.Add(new Separator { Visibility = Visibility.Collapsed });
			}

			editMenuItem = new MenuItem()
			{
				Header = Resources.Views_Edit_View,
				Visibility = Visibility.Collapsed,
				Command = editCommand
			};
			AssociatedObject.ContextMenu.Items.Add(editMenuItem);
		}

		private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
		{
			// The row's item reaches the element under the pointer through its inherited
			// DataContext; for anything else the entries are collapsed and the old list is left in
			// place.
			targetItem = (e.OriginalSource as FrameworkElement)?.DataContext as CameraItemModel;
			if (targetItem == null)
			{
				SetMenuItemVisibility(Visibility.Collapsed);
				return;
			}

			// The menu is rebuilt before CommandParameter is assigned, because the rebuild
			// replaces editMenuItem.
			UpdateContextMenuItems();
			editMenuItem.CommandParameter = targetItem.Camera;
			SetMenuItemVisibility(Visibility.Visible);
		}

		private void SetMenuItemVisibility(Visibility visibility)
		{
			foreach (FrameworkElement item in AssociatedObject.ContextMenu.Items.Cast<FrameworkElement>())
			{
				item.Visibility = visibility;
			}
		}

		/// <summary>
		/// With no selection only the right-clicked camera opens. Otherwise a layout is built from
		/// all selected cameras using the first one's server id, and the right-clicked row counts
		/// only if it is selected.
		/// </summary>
		private void OpenCameraOnScreen(object param)
		{
			if (!(param is Screen screen) || targetItem?.Camera == null)
			{
				return;
			}

			var selectionAwareData = AssociatedObject.DataContext as CameraNavigationViewModel;
			if (selectionAwareData?.SelectedItems == null || selectionAwareData.SelectedItems?.Count == 0)
			{
				openTabService.OpenCameraInScreen(screen, targetItem.Camera);
				return;
			}

			// The exact type test drops subclasses of CameraItemModel, whereas the menu build uses
			// OfType, which keeps them.
			IEnumerable<CameraModel> cameras = selectionAwareData.SelectedItems.Where(c => c.GetType() == typeof(CameraItemModel)).Select(c => ((CameraItemModel)c).Camera);
			var selectedServerId = cameras.First().ServerId;
			LayoutItem layoutItem = ViewFrameCreator.CreateLayoutItem(selectedServerId, cameras);

			openTabService.OpenViewInScreen(screen, layoutItem);
		}

		private async Task OpenCamerasOnDecoderAsync(object param)
		{
			if (!(param is DecoderModel decoder) || targetItem?.Camera == null)
			{
				return;
			}

			await SendToDecoderAsync(decoder);
		}

		private async Task SendToDecoderAsync(DecoderModel decoder, int dwellTime = 0)
		{
			var selectionAwareData = AssociatedObject.DataContext as CameraNavigationViewModel;
			if (selectionAwareData?.SelectedItems == null || selectionAwareData.SelectedItems?.Count == 0)
			{
				await decoderService.PresentCamerasAsync(decoder, new List<int> { targetItem.Camera.Id.Value }, 0);
				return;
			}

			// A multi-selection is narrowed to cameras on the decoder's server. When dwellTime is
			// zero it is then capped at MaxStreams: six matching cameras with MaxStreams 4 send
			// the first four.
			var cameraItems = selectionAwareData.SelectedItems.Where(c => c.GetType() == typeof(CameraItemModel)).Select(c => (CameraItemModel)c);
			var camerasOnDecoder = FilterCameraItemsOnDecoder(decoder, cameraItems).Select(c => c.Camera.Id.Value);
			var sendToDecoder = dwellTime > 0 ? camerasOnDecoder : camerasOnDecoder.Take(decoder.Capabilities.MaxStreams);
			await decoderService.PresentCamerasAsync(decoder, sendToDecoder, dwellTime);
		}

		/// <summary>
		/// A null input yields an empty list, and the result is a lazy query evaluated by the
		/// caller.
		/// </summary>
		private static IEnumerable<CameraItemModel> FilterCameraItemsOnDecoder(DecoderModel decoder, IEnumerable<CameraItemModel> cameraItems = null)
		{
			IEnumerable<CameraItemModel> filterCameras = cameraItems?.Where(c => c.Camera.ServerId == decoder.DeviceId.ServerId);
			filterCameras = filterCameras ?? new List<CameraItemModel>();

			return filterCameras;
		}

		private static CommandOptions CreateCommandOptions()
		{
			CommandOptions options = new CommandOptions(null, null);
			return options;
		}
	}
}
