/*
 * Forwards open gestures in the plugin list to the PluginNavigationViewModel data context, which
 * raises its DoubleClick event with them: a double left click passes the ViewFrame under the
 * mouse, and releasing Return passes every selected item.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Client.Views.Add.Plugin.Private;
using Client.Views.Data;

namespace Client.Views.Add.Plugin.Behaviors
{
	public class DoubleClickBehavior : BehaviorBase<FrameworkElement>
	{
		/// <inheritdoc />
		protected override void Initialize()
		{
			base.Initialize();
			// The handler named OnPreviewKeyDown handles the left mouse press; the preview stage
			// receives the click before child controls can mark it handled.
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
				var dataContext = AssociatedObject?.DataContext as PluginNavigationViewModel;

				if (dataContext == null)
				{
					return;
				}

				// Cast throws if SelectedItems contains anything that is not a ViewFrame.
				dataContext.OnDoubleClick(dataContext.SelectedItems.Cast<ViewFrame>());
			}
		}


		private void OnPreviewKeyDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ClickCount != 2)
			{
				return;
			}

			// Searches upward from the clicked element for the nearest ViewFrame data context; the
			// result is null when no item was hit.
			var node = DataBindingHelper.FindDataContextParent<ViewFrame>(e.OriginalSource as DependencyObject);
			(AssociatedObject?.DataContext as PluginNavigationViewModel)?.OnDoubleClick(new[] { node });
		}
	}
}
