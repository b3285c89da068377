/*
 * Forwards open gestures in the auxiliary device list to the AuxDeviceNavigationViewModel data
 * context: a double left click passes the DeviceItemModel under the mouse, and releasing Return
 * passes every selected item.
 */
using System.Linq;
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using System.Windows.Input;

namespace Client.Views.Add.Map.Private.AuxDevices.Behaviors
{
	public class DoubleClickBehavior : BehaviorBase<FrameworkElement>
	{
		/// <inheritdoc />
		protected override void Initialize()
		{
			base.Initialize();
			// The handler named OnPreviewKeyDown handles the left mouse press; the preview stage
			// sees the click before child controls can mark it handled.
			AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewKeyDown;
			AssociatedObject.PreviewKeyUp += OnPreviewKeyUp;
		}


		/// <inheritdoc />
		protected override void Uninitialize()
		{
			base.Uninitialize();
			AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewKeyDown;
			AssociatedObject.PreviewKeyUp -= OnPreviewKeyUp;
		}


		void OnPreviewKeyUp(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				var dataContext = AssociatedObject?.DataContext as AuxDeviceNavigationViewModel;

				if (dataContext == null)
				{
					return;
				}

				// Cast throws if SelectedItems holds anything other than DeviceItemModel
				// instances.
				dataContext.OnDoubleClick(dataContext.SelectedItems.Cast<DeviceItemModel>());
			}
		}


		private void OnPreviewKeyDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ClickCount != 2)
			{
				return;
			}

			// Walks up from the clicked element to the nearest DeviceItemModel data context; the
			// result is null when the click is not inside an item.
			var node = DataBindingHelper.FindDataContextParent<DeviceItemModel>(e.OriginalSource as DependencyObject);
			(AssociatedObject?.DataContext as AuxDeviceNavigationViewModel)?.OnDoubleClick(new[] { node });
		}
	}
}
