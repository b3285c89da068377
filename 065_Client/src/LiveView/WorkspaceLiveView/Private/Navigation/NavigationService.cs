/*
 * Routes live view navigation requests to the live view control view model and logs which frames
 * are being opened. A camera request is first turned into a new layout item through the view frame
 * service; a layout item request is logged only when it differs from the current page's layout,
 * but is navigated to either way.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Cameras.Data;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.Navigation;

namespace Client.LiveView.WorkspaceLiveView.Private.Navigation
{
	public class NavigationService : INavigationService
	{
		/// <summary>
		/// Lazy, so the view model is not created until the first navigation request uses it.
		/// </summary>
		private readonly Lazy<ILiveViewControlViewModel> liveViewControlViewModel;
		private readonly IViewFrameService viewFrameService;

		public NavigationService(Lazy<ILiveViewControlViewModel> liveViewControlViewModel, IViewFrameService viewFrameService)
		{
			this.liveViewControlViewModel = liveViewControlViewModel;
			this.viewFrameService = viewFrameService;
		}

		public void Navigate(CameraModel camera)
		{
			// A null camera is rejected before the view frame service is called.
			Parameter.RequiresNotNull(camera);

			var newLayout = viewFrameService.CreateLayoutItem(camera.ServerId, new[] { new CameraId(camera) });

			Log.Info("ControlEvent - Navigating on main window");
			LogNavigatingToCameras(newLayout);
			liveViewControlViewModel.Value.Navigate(newLayout);
		}

		public void Navigate(LayoutItem layoutItem)
		{
			// Skips the log lines when the current page already shows this layout item, yet still
			// navigates below.
			if (!liveViewControlViewModel.Value.CurrentViewPageViewModel.HasSameLayoutItem(layoutItem))
			{
				Log.Info("ControlEvent - Navigating on main window");

				LogNavigatingToCameras(layoutItem);
			}

			liveViewControlViewModel.Value.Navigate(layoutItem);
		}

		private static void LogNavigatingToCameras(LayoutItem layoutItem)
		{
			if (layoutItem == null)
			{
				return;
			}

			// A container frame logs its own name followed by each child's frame name; any other
			// frame logs just its own name.
			var container = layoutItem.ViewFrame as ContainerViewFrame;
			if (container != null)
			{
				Log.Info("ControlEvent - Container {0}", layoutItem.ViewFrame.Name);
				foreach (var childItem in container.LayoutItems)
				{
					Log.Info("ControlEvent - Child {0}", childItem.ViewFrame?.Name);
				}
			}
			else
			{
				Log.Info("ControlEvent - Child {0}", layoutItem.ViewFrame?.Name);
			}
		}
	}
}
