using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Application.ApplicationWindow;
using Client.Application.ViewNavigation;
using Client.Application.Workspace;
using Client.Common;
using Client.Common.Cameras;
using Client.Common.Flyout;
using Client.LiveView.Ptz;
using Client.LiveView.Views;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.Views.UI;
using Client.Views.Cameras;
using IPtzCommandService = Client.LiveView.Ptz.Private.IPtzCommandService;

namespace Client.LiveView.WorkspaceLiveView
{
	/// <summary>
	/// A view-model for the Live View workspace's control.
	/// </summary>
	[SingleInstance]
	public class LiveViewControlViewModel : ViewModelBase, ILiveViewControlViewModel
	{
		private readonly IViewFrameViewModelProvider viewFrameViewModelProvider;
		private readonly IPtzCommandService ptzCommandService;
		private readonly IViewNavigationService viewNavigationService;
		private readonly IViewFrameService viewFrameService;
		private readonly ICurrentCameraCache currentCameraCache;
		private IViewPageViewModel currentViewPageViewModel;

		/// <summary>
		/// Initializes a new instance of the <see cref="LiveViewControlViewModel"/> class.
		/// </summary>
		public LiveViewControlViewModel(IViewFrameViewModelProvider viewFrameViewModelProvider, IFrameController frameController, IPtzCommandService ptzCommandService, IViewNavigationService viewNavigationService, IViewFrameService viewFrameService, ICurrentCameraCache currentCameraCache)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(viewFrameViewModelProvider, nameof(viewFrameViewModelProvider));
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(frameController, nameof(frameController));
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(ptzCommandService, nameof(ptzCommandService));

			// Subscribe for the ViewPageNavigated event
			ViewPageNavigated += delegate
			{
			};
			this.viewFrameViewModelProvider = viewFrameViewModelProvider;
			FrameController = frameController;
			this.ptzCommandService = ptzCommandService;
			this.viewNavigationService = viewNavigationService;
			this.viewFrameService = viewFrameService;
			this.currentCameraCache = currentCameraCache;
			// A placeholder page with no layout item, so CurrentViewPageViewModel is never null
			// before the first navigation.
			currentViewPageViewModel = new ViewPageViewModel(null, this, viewFrameViewModelProvider, ptzCommandService);

			// Both subscriptions hold this instance alive for as long as the navigation service
			// lives; nothing here unsubscribes.
			viewNavigationService.SelectedLayoutItemChanged += OnSelectedLayoutItemChanged;
			viewNavigationService.ViewNavigated += OnViewNavigated;
		}

		/// <summary>
		/// Gets the automation identifier.
		/// </summary>
		public string AutomationId => "liveview_button";

		/// <summary>
		/// Occurs when a workspace has navigated to a new view page.
		/// </summary>
		public event EventHandler<ViewNavigatedEventArgs> ViewPageNavigated;

		/// <summary>
		/// Gets an identifier for the workspace.
		/// </summary>
		public WorkspaceIdentifier Identifier => WorkspaceIdentifier.LiveView;

		/// <summary>
		/// Gets the name of the workspace. Useful for displaying in a title bar, for example.
		/// </summary>
		public string Name => Properties.Resources.Workspace_LiveView;

		/// <summary>
		/// Gets a value indicating whether this instance is aggregated.
		/// </summary>
		public bool IsAggregated => false;

		/// <summary>
		/// Gets a collection of toolbars that are intended to augment the main application window while a workspace is active.
		/// </summary>
		public IEnumerable<IToolBarViewModelBase> ToolBars => Enumerable.Empty<IToolBarViewModelBase>();

		/// <summary>
		/// Gets a collection of flyout menus that are intended to augment the main application window while a workspace is active.
		/// </summary>
		public IEnumerable<IFlyoutItemViewModel> Flyouts => Enumerable.Empty<IFlyoutItemViewModel>();

		/// <summary>
		/// Gets or sets a value indicating whether this workspace is visible.
		/// </summary>
		public bool IsVisible
		{
			get { return Property(() => IsVisible); }
			set { Property(() => IsVisible, value); }
		}

		/// <summary>
		/// Gets the current view page view model.
		/// </summary>
		public IViewPageViewModel CurrentViewPageViewModel
		{
			get
			{
				return currentViewPageViewModel;
			}

			set
			{
				// The field is assigned before Set so that change notifications raised by Set read
				// the new page, not the previous one.
				currentViewPageViewModel = value;
				Set(value);

				// If the ViewPage is already refreshed then its Refresh function returns immediately.
				value.Refresh();
				// While the workspace is hidden the page is still swapped and refreshed, but the
				// navigation service and ViewPageNavigated listeners are not told.
				if (IsVisible)
				{
					viewNavigationService.Navigate(value.ViewFrameViewModel.LayoutItem, null);
					ViewPageNavigated?.Invoke(this, new ViewNavigatedEventArgs(value.ViewFrameViewModel.LayoutItem, null, null));
				}
			}
		}

		/// <summary>
		/// Gets or sets the FrameController to use.
		/// </summary>
		public IFrameController FrameController
		{
			get { return Property(() => FrameController); }
			set { Property(() => FrameController, value); }	
		}

		/// <summary>
		/// Live View does not support playback
		/// </summary>
		public bool CanShowPlayback => false;

		/// <summary>
		/// Navigates back.
		/// </summary>
		public bool NavigateBack()
		{
			if (FrameController.CanGoBack())
			{
				FrameController.GoBack();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Navigates forward.
		/// </summary>
		public bool NavigateForward()
		{
			if (FrameController.CanGoForward())
			{
				FrameController.GoForward();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Navigates to the specified layout item.
		/// </summary>
		/// <param name="layoutItem">The layout item.</param>
		public void Navigate(LayoutItem layoutItem)
		{
			// Navigating to the page already shown is a no-op, so no new page model is built and
			// no navigation event fires.
			if (CurrentViewPageViewModel.HasSameLayoutItem(layoutItem))
			{
				return;
			}

			// Layout items the provider cannot build a frame for are ignored and the current page
			// stays in place.
			if (viewFrameViewModelProvider.CanCreate(layoutItem))
			{
				CurrentViewPageViewModel = new ViewPageViewModel(layoutItem, this, viewFrameViewModelProvider, ptzCommandService);
			}
		}

		/// <summary>
		/// Navigates to the specified viewframe.
		/// </summary>
		/// <param name="viewFrame">The viewframe</param>
		public void Navigate(IViewFrameViewModel viewFrame)
		{
			if (CurrentViewPageViewModel.HasSameLayoutItem(viewFrame.LayoutItem))
			{
				return;
			}

			// The cast throws InvalidCastException for any IViewFrameViewModel that is not a
			// ViewFrameViewModel.
			CurrentViewPageViewModel = new ViewPageViewModel((ViewFrameViewModel)viewFrame, this);
		}

		/// <summary>
		/// Identifies a camera as a hotspot for the current page.
		/// </summary>
		/// <param name="layoutItem">The layout item with the hotspot camera.</param>
		/// <returns>False if the layout item is empty.</returns>
		public bool SetToHotspot(LayoutItem layoutItem)
		{
			return CurrentViewPageViewModel.SetToHotspot(layoutItem);
		}

		private void OnViewNavigated(object sender, ViewNavigatedEventArgs e)
		{
			// We don't care about these
			if (e.LayoutItem == null || e.LayoutItem.ViewFrame is GroupViewFrame || e.LayoutItem.ViewFrame is PlaybackViewFrame)
			{
				return;
			}

			// Prevents a navigation this class raised itself, through the setter, from rebuilding
			// the page it already holds.
			if (!CurrentViewPageViewModel.HasSameLayoutItem(e.LayoutItem))
			{
				CurrentViewPageViewModel = new ViewPageViewModel(e.LayoutItem, this);
			}
		}

		private void OnSelectedLayoutItemChanged(object sender, LayoutItemUpdatedEventArgs e)
		{
			// Runs before the null check, so HasSameLayoutItem may be called with a null item.
			if (CurrentViewPageViewModel.HasSameLayoutItem(e.NewSelectedLayoutItem))
			{
				return;
			}

			if (e.NewSelectedLayoutItem == null)
			{
				return;
			}

			// Builds a grid with one 1x1 tile per camera on the first layer, in the order
			// returned, then lets ArrangeLayoutItems position them.
			IEnumerable<CameraId> cameraIds = viewFrameService.GetCameraIdsOnFirstLayer(e.NewSelectedLayoutItem, e.NewSelectedLayoutItem.ServerId);
			GridViewFrame viewFrame = new GridViewFrame();
			foreach (var cameraId in cameraIds)
			{
				// The camera may not be in the cache; the tile is still added with whatever
				// FindById returns.
				var cam = currentCameraCache.Cache.FindById(cameraId);
				var camViewFrame = new CameraViewFrame(false) { Camera = cam };
				var cameraLayoutItem = new GridLayoutItem(camViewFrame, true, 0, 0, 1, 1, 0);
				viewFrame.LayoutItems.Add(cameraLayoutItem);
			}

			viewFrame.ArrangeLayoutItems();
			ViewGroupLayoutItem viewGroupItem = new ViewGroupLayoutItem(viewFrame, true);
			// Writes the field directly, bypassing the setter, so the navigation service is not
			// called back; the steps below refresh bindings, refresh the page and raise
			// ViewPageNavigated instead, even when the workspace is hidden.
			currentViewPageViewModel = new ViewPageViewModel(viewGroupItem, this);

			NotifyAllPropertiesChanged();
			currentViewPageViewModel.Refresh();
			ViewPageNavigated?.Invoke(this, new ViewNavigatedEventArgs(viewGroupItem, null, null));
		}
	}
}
