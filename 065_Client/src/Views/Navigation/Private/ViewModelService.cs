/*
 * Builds view-model trees from layout items, choosing a provider delegate by each item's view
 * frame type, and keeps the current tree in step with the view cache. While subscribed, it listens
 * for cache flushes and for PropertyChanged on every view frame in the current tree. A flush or a
 * HasAccess change queues RefreshCurrentViewAsync on the throttler. That refresh diffs the tree
 * against the frames' layout items and then re-subscribes on the UI thread. ChangeCurrentView
 * moves the frame handlers to a new tree, and ReplaceAsync swaps a single child inside it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cache;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Views.Add.Sequence.Private;
using Client.Views.Cameras;
using Client.Views.Data;
using Client.Views.Grid;
using Client.Views.HotSpot;
using Client.Views.Map;
using Client.Views.Map.AuxDevices;
using Client.Views.Map.Cameras;
using Client.Views.Map.Grid;
using Client.Views.Map.Label;
using Client.Views.Map.Map;
using Client.Views.Map.Sequence;
using Client.Views.Map.Web;
using Client.Views.Sequence;
using Client.Views.Status;
using Client.Views.Web;

namespace Client.Views.Navigation.Private
{
	internal class ViewModelService : IViewModelService
	{
		private readonly IDispatcherService dispatcherService;
		private readonly IViewCacheService viewCacheService;
		private readonly Func<LayoutItem, ViewBase, Guid, StatusViewModel> statusViewProvider;
		private readonly Func<LayoutItem, ViewBase, Guid, CameraViewModel> cameraViewProvider;
		private readonly Func<LayoutItem, ViewBase, Guid, WebViewModel> webViewProvider;
		private readonly Func<LayoutItem, ViewBase, Guid, HotSpotViewModel> hotspotViewProvider;
		private readonly Func<LayoutItem, ViewBase, Guid, GridViewModel> gridViewProvider;
		private readonly Func<LayoutItem, ViewBase, Guid, MapViewModel> mapViewProvider;
		private readonly Func<LayoutItem, ViewBase, Guid, SequenceViewModel> sequenceViewProvider;
		private readonly Func<LayoutItem, ViewBase, Guid, EditSequenceViewModel> editSequenceViewProvider;
		private readonly Func<LayoutItem, ViewBase, Guid, CameraMapItemViewModel> cameraMapItemViewProvider;
		private readonly Func<LayoutItem, ViewBase, Guid, WebMapItemViewModel> webMapItemViewProvider;
		private readonly Func<LayoutItem, ViewBase, Guid, GridMapItemViewModel> gridMapItemViewProvider;
		private readonly Func<LayoutItem, ViewBase, Guid, MapMapItemViewModel> mapMapItemViewProvider;
		private readonly Func<LayoutItem, ViewBase, Guid, AuxDeviceMapItemViewModel> auxDeviceMapItemViewProvider;
		private readonly Func<LayoutItem, ViewBase, Guid, SequenceMapItemViewModel> sequenceMapItemViewProvider;
		private readonly Func<LayoutItem, ViewBase, Guid, LabelMapItemViewModel> labelMapItemViewProvider;
		/// <summary>
		/// Stops repeated Subscribe or Unsubscribe calls from attaching or detaching handlers
		/// twice, and decides whether a new current view gets handlers.
		/// </summary>
		private bool isSubscribed;

		/// <summary>
		/// Every refresh request from a flush or a HasAccess change goes through this one
		/// throttler.
		/// </summary>
		public TaskThrottler Throttler { get; } = new TaskThrottler(1);

		public ViewModelService(IDispatcherService dispatcherService,
		                        IViewCacheService viewCacheService,
								Func<LayoutItem, ViewBase, Guid, StatusViewModel> statusViewProvider,
								Func<LayoutItem, ViewBase, Guid, CameraViewModel> cameraViewProvider,
		                        Func<LayoutItem, ViewBase, Guid, WebViewModel> webViewProvider,
		                        Func<LayoutItem, ViewBase, Guid, HotSpotViewModel> hotspotViewProvider,
		                        Func<LayoutItem, ViewBase, Guid, GridViewModel> gridViewProvider,
		                        Func<LayoutItem, ViewBase, Guid, MapViewModel> mapViewProvider,
		                        Func<LayoutItem, ViewBase, Guid, SequenceViewModel> sequenceViewProvider,
		                        Func<LayoutItem, ViewBase, Guid, EditSequenceViewModel> editSequenceViewProvider,
		                        Func<LayoutItem, ViewBase, Guid, CameraMapItemViewModel> cameraMapItemViewProvider,
		                        Func<LayoutItem, ViewBase, Guid, WebMapItemViewModel> webMapItemViewProvider,
		                        Func<LayoutItem, ViewBase, Guid, GridMapItemViewModel> gridMapItemViewProvider,
		                        Func<LayoutItem, ViewBase, Guid, MapMapItemViewModel> mapMapItemViewProvider,
		                        Func<LayoutItem, ViewBase, Guid, AuxDeviceMapItemViewModel> auxDeviceMapItemViewProvider,
		                        Func<LayoutItem, ViewBase, Guid, SequenceMapItemViewModel> sequenceMapItemViewProvider,
		                        Func<LayoutItem, ViewBase, Guid, LabelMapItemViewModel> labelMapItemViewProvider)
		{
			this.dispatcherService = dispatcherService;
			this.viewCacheService = viewCacheService;
			this.statusViewProvider = statusViewProvider;
			this.cameraViewProvider = cameraViewProvider;
			this.webViewProvider = webViewProvider;
			this.hotspotViewProvider = hotspotViewProvider;
			this.gridViewProvider = gridViewProvider;
			this.mapViewProvider = mapViewProvider;
			this.sequenceViewProvider = sequenceViewProvider;
			this.editSequenceViewProvider = editSequenceViewProvider;
			this.cameraMapItemViewProvider = cameraMapItemViewProvider;
			this.webMapItemViewProvider = webMapItemViewProvider;
			this.gridMapItemViewProvider = gridMapItemViewProvider;
			this.mapMapItemViewProvider = mapMapItemViewProvider;
			this.auxDeviceMapItemViewProvider = auxDeviceMapItemViewProvider;
			this.sequenceMapItemViewProvider = sequenceMapItemViewProvider;
			this.labelMapItemViewProvider = labelMapItemViewProvider;
		}

		public event EventHandler<EventArgs> ViewUpdated;

		public ViewBase CurrentView { get; private set; }

		public void Subscribe()
		{
			if (isSubscribed)
				return;

			isSubscribed = true;

			viewCacheService.FlushPerformed += OnFlushPerformed;

			// Attaches the frame handler to the whole current tree recursively; a null CurrentView
			// is skipped.
			SubscribeInternal(CurrentView);
		}

		public void Unsubscribe()
		{
			if (!isSubscribed)
				return;

			isSubscribed = false;

			viewCacheService.FlushPerformed -= OnFlushPerformed;

			UnsubscribeInternal(CurrentView);
		}

		public void ChangeCurrentView(ViewBase viewBase)
		{
			var oldView = CurrentView;

			CurrentView = viewBase;

			// The old tree is always detached, because UnsubscribeInternal tolerates null, but the
			// new one is attached only while subscribed.
			UnsubscribeInternal(oldView);

			if (isSubscribed)
				SubscribeInternal(CurrentView);
		}

		// Navigation.ReplaceData: the one IViewModelService takes (ViewModelServiceHelper.cs holds an older one in this namespace)
		public async Task ReplaceAsync(Navigation.ReplaceData data)
		{
			// The source is the first non-null of the existing view's, view item's or map item's
			// layout item; otherwise a new layout item is built around a camera or a view frame.
			var layoutItem = data.ViewBase?.LayoutItem ??
			                 data.ViewItem?.LayoutItem ??
			                 data.MapItem?.LayoutItem ??
			                 CreateCameraLayoutItem(data.Camera) ??
			                 CreateViewFrameLayoutItem(data.ViewFrame);

			// With no parent there is nothing to swap the view into, and with no layout item there
			// is nothing to build; a null CreatedView reports this to the caller.
			if (data.ViewToReplace?.Parent == null || layoutItem == null)
			{
				data.CreatedView = null;
				return;
			}

			// Only a child can be replaced, never the root current view.
			Parameter.Requires(data.ViewToReplace != CurrentView);

			var parent = data.ViewToReplace.Parent;

			var item = layoutItem;
			// For a grid parent, the new item has a null id and version and the source's ServerId,
			// and it keeps the old item's cell position and LayoutIndex.
			var viewFrame = parent.ViewFrame as GridViewFrame;
			if (viewFrame != null)
			{
				var oldViewModel = (GridLayoutItem) data.ViewToReplace.LayoutItem;

				if (data.ForcedSize != null)
				{
					// The forced size is clamped to the cells left after the old position and to
					// at least 1. Example: RowCount 4, Row 1 and forced Height 5 gives min(5, 3) =
					// 3, and a forced Height 0 gives 1.
					var height = Math.Max(Math.Min(data.ForcedSize.Value.Height, viewFrame.RowCount - oldViewModel.Row), 1);
					var width = Math.Max(Math.Min(data.ForcedSize.Value.Width, viewFrame.ColumnCount - oldViewModel.Column), 1);

					item = new GridLayoutItem(id: null, version: null, serverId: layoutItem.ServerId)
					{
						ViewFrame = layoutItem.ViewFrame,
						Row = oldViewModel.Row,
						Column = oldViewModel.Column,
						Height = (int) height,
						Width = (int) width,
						LayoutIndex = oldViewModel.LayoutIndex,
					};
				}
				else
				{
					item = new GridLayoutItem(id: null, version: null, serverId: layoutItem.ServerId)
					{
						ViewFrame = layoutItem.ViewFrame,
						Row = oldViewModel.Row,
						Column = oldViewModel.Column,
						Height = oldViewModel.Height,
						Width = oldViewModel.Width,
						LayoutIndex = oldViewModel.LayoutIndex,
					};
				}
			}
			else if (parent.ViewFrame is SequenceViewFrame)
			{
				// For a sequence parent, the new item keeps the old item's dwell time and slot
				// index.
				var oldViewModel = (SequenceLayoutItem) data.ViewToReplace.LayoutItem;
				item = new SequenceLayoutItem(id: null, version: null, serverId: layoutItem.ServerId)
				{
					ViewFrame = layoutItem.ViewFrame,
					DwellTime = oldViewModel.DwellTime,
					LayoutIndex = oldViewModel.LayoutIndex,
				};
			}

			// Passing subscribe true attaches handlers to the new subtree's frames while it is
			// built.
			var createdView = await ProvideInternalAsync(item, parent, data.ViewToReplace.TabId, true);
			if (createdView == null)
			{
				data.CreatedView = null;
				return;
			}

			// The new view takes over the replaced view's settings and is then marked as taking
			// part in editing.
			createdView.CopySettings(data.ViewToReplace);
			createdView.IgnoreForEdit = false;

			// A hotspot shows a single current view, while other containers hold a child list in
			// which the old view is swapped in place.
			if (parent is HotSpotViewModel hotspotViewModel)
			{
				hotspotViewModel.CurrentViewModel = createdView;
			}
			else if (parent is ContainerViewBase container)
			{
				container.Children.Replace(data.ViewToReplace, createdView);
			}

			// Detaches the old subtree so its frames no longer trigger refreshes.
			UnsubscribeInternal(data.ViewToReplace);

			data.CreatedView = createdView;
		}

		public Task<ViewBase> ProvideAsync(LayoutItem item, ViewBase parent, Guid tabId, bool isEditMode = false)
		{
			Parameter.RequiresNotNull(item);

			// The result is built without handlers; it gets them only when it becomes CurrentView
			// through ChangeCurrentView while subscribed, or through Subscribe.
			if (CurrentView != null)
				UnsubscribeInternal(CurrentView);

			return ProvideInternalAsync(item, parent, tabId, false, isEditMode);
		}

		private async Task<ViewBase> ProvideInternalAsync(LayoutItem item, ViewBase parent, Guid tabId, bool subscribe, bool isEditMode = false)
		{
			// A missing or inaccessible frame becomes a status view, except under a map parent.
			// There null is returned, and ProvideChildrenAsync drops that child.
			if (item.ViewFrame == null ||
				item.ViewFrame?.HasAccess == false)
			{
				//If we don't have a view frame, create a status view model (Camera, device deleted, unknown external site etc)
				if (parent?.ViewFrame is MapViewFrame)
					return null; //General status views in maps are not supported

				var statusViewModel = statusViewProvider(item, parent, tabId);

				if (item.ViewFrame?.HasAccess == false)
					statusViewModel.Status = Properties.Resources.CameraVideoControl_NoAccess;

				// Watching the status view's frame lets a later HasAccess change trigger a refresh
				// that can rebuild this child.
				if (subscribe && statusViewModel.LayoutItem.ViewFrame != null)
					statusViewModel.LayoutItem.ViewFrame.PropertyChanged += ViewFrameOnPropertyChanged;

				return statusViewModel;
			}

			var viewFrame = item.ViewFrame;

			ViewBase model = null;

			// The map parent check comes first, so a map's children always use the map-item
			// providers whatever their frame type.
			if (parent?.ViewFrame is MapViewFrame)
			{
				model = ProvideMapItem(item, parent);
			}
			else if (viewFrame is CameraViewFrame)
			{
				model = cameraViewProvider(item, parent, tabId);
			}
			else if (viewFrame is HotspotViewFrame)
			{
				model = hotspotViewProvider(item, parent, tabId);
			}
			else if (viewFrame is WebpageViewFrame)
			{
				model = webViewProvider(item, parent, tabId);
			}
			else if (viewFrame is GridViewFrame)
			{
				model = gridViewProvider(item, parent, tabId);
			}
			else if (viewFrame is SequenceViewFrame)
			{
				// isEditMode is not passed on to children built through ProvideChildrenAsync, so
				// only a sequence provided directly can get the edit provider.
				model = isEditMode ? editSequenceViewProvider(item, parent, tabId) : sequenceViewProvider(item, parent, tabId);
			}
			else if (viewFrame is MapViewFrame)
			{
				model = mapViewProvider(item, parent, tabId);
			}

			if (model == null)
			{
				Log.Warn("{0} is not an acceptable type of view frame to convert to a ViewModel", item.ViewFrame?.GetType());
				return null;
			}

			// A child inherits the parent's playback, interaction, play state, active, edit and
			// camera-name flags, and it is told it was navigated to if the parent already was.
			if (parent != null)
			{
				model.IsPlaybackMode = parent.IsPlaybackMode;
				model.IsInteractionDisabled = parent.IsInteractionDisabled;
				model.PlayState = parent.PlayState;
				model.IsActive = parent.IsActive;
				model.IsEditMode = parent.IsEditMode;
				model.HideCameraNames = parent.HideCameraNames;

				if (parent.IsNavigatedTo)
					model.OnNavigatedTo(true);
			}

			if (subscribe && model.LayoutItem.ViewFrame != null)
				model.LayoutItem.ViewFrame.PropertyChanged += ViewFrameOnPropertyChanged;

			// Containers fill their children recursively before the model is returned.
			if (model is ContainerViewBase container)
				await ProvideChildrenAsync(container, subscribe);

			return model;
		}

		/// <summary>
		/// Reconciles a container's children with its frame's layout items in order. A child whose
		/// layout item is the same object, whose frame is present and accessible, and which is not
		/// a status view is kept and updated recursively. Any other child is rebuilt, and children
		/// left unmatched are detached and removed at the end.
		/// </summary>
		private async Task UpdateAsync(ViewBase model)
		{
			var container = model as ContainerViewBase;
			var viewFrame = model?.ViewFrame as ContainerViewFrame;
			if (viewFrame == null || container == null)
				return;

			var index = 0;
			var toRemove = container.Children.ToList();
			var isAnyExpanded = container.Children.Any(c => c.IsExpanded);
			foreach (var item in viewFrame.LayoutItems)
			{
				var child = container.Children.FirstOrDefault(c => ReferenceEquals(c.LayoutItem, item));
				if (child?.LayoutItem?.ViewFrame == null || child is StatusViewModel || item.ViewFrame?.HasAccess == false)
				{
					// The child being replaced is the matched one or, for an item with a frame,
					// the child at the same LayoutIndex; its settings carry over to the new child.
					var formerChild = child ?? (item.ViewFrame != null ? container.Children.FirstOrDefault(c => c.LayoutItem.LayoutIndex == item.LayoutIndex) : null);
					child = await ProvideInternalAsync(item, container, container.TabId, false);

					child?.CopySettings(formerChild);

					// If nothing was matched while some child is expanded: when the child at this
					// LayoutIndex is the expanded one, navigation backs out of the expansion;
					// otherwise the new child stays hidden.
					if (formerChild == null && isAnyExpanded)
					{
						formerChild = container.Children.FirstOrDefault(c => c.LayoutItem.LayoutIndex == item.LayoutIndex);
						if (formerChild?.IsExpanded == true)
						{
							NavigationHelper.NavigateBack(CurrentView);
							isAnyExpanded = false;
						}
						else if (child != null)
							child.Visibility = Visibility.Hidden;
					}

					if (child != null)
					{
						// Inserting at index == Count appends. The replaced child is still in
						// toRemove, so it is dropped after the loop. Example: with 3 children,
						// inserting at 1 shifts the old child to 2 until it is removed.
						if (container.Children.Count >= index)
							container.Children.Insert(index, child);
						else
							container.Children.Add(child);
					}
				}
				else
				{
					// A kept child is reconciled in turn and then spared from removal.
					await UpdateAsync(child);
					toRemove.Remove(child);
				}

				index++;
			}

			foreach (var removed in toRemove)
			{
				UnsubscribeInternal(removed);
				container.Children.Remove(removed);
			}
		}

		/// <summary>
		/// Map children use their own providers; parent must be non-null because its TabId is read.
		/// </summary>
		private ViewBase ProvideMapItem(LayoutItem item, ViewBase parent)
		{
			Parameter.RequiresNotNull(item);

			if (item.ViewFrame == null)
				return statusViewProvider(item, parent, parent.TabId);

			var viewFrame = item.ViewFrame;

			ViewBase model = null;

			if (viewFrame is CameraViewFrame)
				model = cameraMapItemViewProvider(item, parent, parent.TabId);
			else if (viewFrame is WebpageViewFrame)
				model = webMapItemViewProvider(item, parent, parent.TabId);
			else if (viewFrame is GridViewFrame)
				model = gridMapItemViewProvider(item, parent, parent.TabId);
			else if (viewFrame is SequenceViewFrame)
				model = sequenceMapItemViewProvider(item, parent, parent.TabId);
			else if (viewFrame is MapViewFrame)
				model = mapMapItemViewProvider(item, parent, parent.TabId);
			else if (viewFrame is DeviceViewFrame)
				model = auxDeviceMapItemViewProvider(item, parent, parent.TabId);
			else if (viewFrame is LabelViewFrame)
				model = labelMapItemViewProvider(item, parent, parent.TabId);

			if (model != null)
				return model;

			Log.Warn("{0} is not an acceptable type of view frame to convert to a map item ViewModel", viewFrame.GetType());
			return null;
		}

		private async Task ProvideChildrenAsync(ContainerViewBase container, bool subscribe)
		{
			var viewFrame = (ContainerViewFrame) container.ViewFrame;
			// Children are built in parallel on the thread pool. WhenAll returns them in
			// layout-item order, and nulls from unsupported or inaccessible items are dropped.
			var tasks = viewFrame.LayoutItems.Select(item => Task.Run(() => ProvideInternalAsync(item, container, container.TabId, subscribe)));
			var viewModels = await Task.WhenAll(tasks);

			container.Children.Clear();
			container.Children.AddRange(viewModels.Where(v => v != null));

			// Initialize runs only after Children holds the complete new set.
			container.Initialize();
		}

		private void UnsubscribeInternal(ViewBase viewBase)
		{
			if (viewBase?.LayoutItem?.ViewFrame != null)
				viewBase.LayoutItem.ViewFrame.PropertyChanged -= ViewFrameOnPropertyChanged;

			// Recursion covers nested containers, so the whole subtree is detached.
			if (!(viewBase is ContainerViewBase container))
				return;

			foreach (var child in container.Children)
				UnsubscribeInternal(child);
		}

		private void SubscribeInternal(ViewBase viewBase)
		{
			if (viewBase?.LayoutItem?.ViewFrame != null)
				viewBase.LayoutItem.ViewFrame.PropertyChanged += ViewFrameOnPropertyChanged;

			if (!(viewBase is ContainerViewBase container))
				return;

			// Recursion covers nested containers, so every frame in the subtree is watched.
			foreach (var child in container.Children)
				SubscribeInternal(child);
		}

		private void RefreshPositions()
		{
			// ContextIdle defers the resize until higher-priority dispatcher work has run;
			// BeginInvoke does not wait for it.
			System.Windows.Application.Current.Dispatcher.BeginInvoke(
				new Action(() => CurrentView?.RefreshPositionAndSize()),
				System.Windows.Threading.DispatcherPriority.ContextIdle);
		}

		private static ViewGroupLayoutItem CreateViewFrameLayoutItem(ViewFrame viewFrame)
		{
			return viewFrame != null
				       ? new ViewGroupLayoutItem(viewFrame, 0)
				       : null;
		}

		private static ViewGroupLayoutItem CreateCameraLayoutItem(CameraModel camera)
		{
			if (camera == null)
				return null;

			// Wraps a bare camera in a new camera frame so it can be shown like any other layout
			// item.
			var viewFrame = new CameraViewFrame(camera.ServerId)
			{
				Camera = camera,
				Name = camera.Name,
			};

			return new ViewGroupLayoutItem(viewFrame, 0);
		}

		private async Task RefreshCurrentViewAsync()
		{
			// Capturing the view lets the UI-thread step detect that CurrentView changed during
			// the await.
			var view = CurrentView;
			if (view == null)
				return;

			await UpdateAsync(view);

			await dispatcherService.DispatchOnUIThreadAsync(() =>
			{
				// UpdateAsync builds new children without handlers, so the tree is detached and
				// then reattached as a whole. Detaching first stops frames that already had the
				// handler from getting it twice.
				if (!isSubscribed || CurrentView != view)
					return;

				UnsubscribeInternal(CurrentView);
				SubscribeInternal(CurrentView);
			}, System.Windows.Threading.DispatcherPriority.Send);

			RefreshPositions();

			ViewUpdated?.Invoke(this, EventArgs.Empty);
		}

		private void ViewFrameOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only HasAccess changes trigger a refresh, and only while there is a current view.
			if (e.PropertyName != nameof(ViewFrame.HasAccess) || CurrentView == null)
				return;

			Throttler.Run(RefreshCurrentViewAsync, TaskPriority.Normal).FailOnFaulted();
		}

		private void OnFlushPerformed(object sender, FlushPerformedEventArgs e)
		{
			// A flush with no current view has nothing to refresh.
			if (CurrentView == null)
				return;

			Throttler.Run(RefreshCurrentViewAsync, TaskPriority.Normal).FailOnFaulted();
		}
	}
}
