/*
 * Keeps a per-server camera group in the navigation tree in step with the camera cache. Start
 * subscribes to the cache's add, delete and change events and then builds every server's group at
 * once through ChangeTree. Stop unsubscribes from those events. The event handlers do not touch
 * the tree directly: each queues its change on the UI thread at ContextIdle priority through
 * DelayChangeTree. Items can be edited through the add/edit view service, but adding, removing and
 * dropping are refused. ChangeTree must be set before Start, or the first build does nothing.
 */
using System;
using System.Linq;
using System.Windows.Threading;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Properties;
using Client.Views;

namespace Client.Views.Tab.Navigation.Private.Plugins
{
    internal class CameraNavigationGroupPlugin : ICameraNavigationGroupPlugin
    {
        private readonly IAddEditViewService addEditViewService;
        private readonly Telvonex.ClientCommunication.Servers.IServerInformationService serverInformationService;
        private readonly ICameraCacheService cameraCacheService;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Builds one tooltip view model for each camera when its child item is created.
        /// </summary>
        private readonly Func<CameraModel, ICameraToolTipViewModel> toolTipProvider;

		public CameraNavigationGroupPlugin(IAddEditViewService addEditViewService, Telvonex.ClientCommunication.Servers.IServerInformationService serverInformationService,
			ICameraCacheService cameraCacheService, IDispatcherService dispatcherService, Func<CameraModel, ICameraToolTipViewModel> toolTipProvider)
		{
			this.addEditViewService = addEditViewService;
            this.serverInformationService = serverInformationService;
            this.cameraCacheService = cameraCacheService;
            this.dispatcherService = dispatcherService;
			this.toolTipProvider = toolTipProvider;
		}

        /// <summary>
        /// Set by the host and called with a callback that receives a NavigationTreeChanger. Every
        /// tree edit here goes through it, and while it is null, refreshes and event updates are
        /// dropped without error.
        /// </summary>
        public Action<Action<NavigationTreeChanger>> ChangeTree { get; set; }

        public string GroupName => Resources.ViewNavigation_Cameras;
		
		/// <summary>
		/// Sort key path given to each child item, resolving to ViewFrame.Camera.Name.
		/// </summary>
		public string SortProperty { get; } = nameof(NavigationItem.ViewFrame) + "." + nameof(Views.Data.CameraViewFrame.Camera) + "." + nameof(CameraModel.Name);
		
		public string TelemetryName => "Cameras";

        public bool ForceServerRoot { get; set; } = false;
        
        /// <summary>
        /// Optional predicate, where null shows every accessible camera. It is applied on full
        /// refresh and on add, but not on change or delete.
        /// </summary>
        public Func<CameraModel, bool> CameraFilter { get; set; }   

		public void Start()
		{
            // Handlers are attached before the first Refresh, so cache events raised from here on
            // are queued rather than missed.
            cameraCacheService.CamerasAdded += OnCamerasAdded;
            cameraCacheService.CameraDeleted += OnCamerasDeleted;
            cameraCacheService.CamerasChanged += OnCamerasChanged;
			
            Refresh();
		}
		
		public void Stop()
		{
            cameraCacheService.CamerasAdded -= OnCamerasAdded;
            cameraCacheService.CameraDeleted -= OnCamerasDeleted;
            cameraCacheService.CamerasChanged -= OnCamerasChanged;
		}

		/// <summary>
		/// Adding, removing and dropping are always refused for this group, and the matching
		/// actions throw.
		/// </summary>
		public bool CanAdd<T>(NavigationItem parent) where T : Views.Data.ViewFrame
		{
			return false;
		}

		public void Add<T>(IViewModelBase owner, NavigationItem parent) where T : Views.Data.ViewFrame
		{
			throw new NotImplementedException();
		}

		public bool CanRemove(System.Collections.Generic.IEnumerable<NavigationItem> items)
		{
			return false;
		}

		public System.Threading.Tasks.Task RemoveAsync(IViewModelBase owner, System.Collections.Generic.IEnumerable<NavigationItem> items)
		{
			throw new NotImplementedException();
		}

		public bool CanEdit(NavigationItem item)
		{
			// Edit rights and editing are both delegated to the add/edit view service, keyed by
			// the item's layout item.
			return addEditViewService.CanEditView(item.LayoutItem);
		}

		public System.Threading.Tasks.Task EditAsync(IViewModelBase owner, NavigationItem item)
		{
			return addEditViewService.EditViewAsync(owner, item.LayoutItem);
		}

		public bool CanDrop(NavigationItem parent, int index, System.Collections.Generic.IReadOnlyList<NavigationItem> items)
		{
			return false;
		}

		public void Drop(IViewModelBase owner, NavigationItem parent, int index, System.Collections.Generic.IReadOnlyList<NavigationItem> items)
		{
			throw new NotImplementedException();
		}
		
		private void Refresh()
		{
			// Runs synchronously inside ChangeTree, unlike the event handlers, which are deferred
			// to the UI thread.
			ChangeTree?.Invoke(changer =>
			{
				foreach (Telvonex.ClientCommunication.Servers.ServerId serverId in serverInformationService.GetAllServerIds())
				{
					Refresh(serverId, changer);
				}
			});
		}
		
        private void Refresh(Telvonex.ClientCommunication.Servers.ServerId serverId, NavigationTreeChanger changer)
        {
            try
            {
                // Keeps only this server's accessible cameras that pass CameraFilter. With a null
                // filter, every accessible camera of serverId is kept.
                var cameraList = cameraCacheService.AccessibleCameras.Where(c => c.ServerId == serverId)
                   .Where(c => CameraFilter?.Invoke(c) ?? true)
                   .ToList();
					
				// Creates the group root if it is absent. A null result means this server gets no
				// camera group.
				var cameraRoot = changer.GetOrAddGroupRoot(serverId, GroupName);
				if (cameraRoot is null)
					return;
				
				// Children are cleared before refilling, so the Contains check below only skips
				// cameras in cameraList whose Id was already added in this loop.
				cameraRoot.Children.Clear();
					
				//Adding child items
				foreach (var camera in cameraList.Where(camera => !cameraRoot.Children.Contains((NavigationItem c) => ((Views.Data.CameraViewFrame) c.ViewFrame).CameraId == camera.Id)))
				{
					cameraRoot.Children.Add(ItemHelper.CreateChild(camera, cameraRoot, SortProperty, toolTipProvider(camera)));
				}
			}
			catch (ArgumentOutOfRangeException e)
			{
				// An out-of-range error is only logged at debug level, and the group may be left
				// partly filled.
				Log.Debug(e);
			}
		}
        
        private void DelayChangeTree(Action<NavigationTreeChanger> action)
        {
			// ChangeTree is read when the queued work runs, not when it is queued.
			dispatcherService.BeginDispatchOnUIThread(() => ChangeTree?.Invoke(action), DispatcherPriority.ContextIdle);
		}
		
		private void OnCamerasDeleted(object sender, CamerasDeletedEventArgs e)
        {
            DelayChangeTree(changer =>
            {
                // Cameras are grouped by server so that each server's group root is looked up
                // once.
                foreach (var cameras in e.Cameras.GroupBy(c => c.ServerId))
                {
                    // GetGroupRoot does not create a root, so servers with no group are skipped.
                    var parent = changer.GetGroupRoot(cameras.Key, GroupName);
                    if (parent is null)
                        continue;

                    foreach (var camera in cameras)
                    {
                        // Matching is by reference to the camera instance held by the frame, not
                        // by Id.
                        var remove = parent.Children.FirstOrDefault(i => i.ViewFrame is Views.Data.CameraViewFrame frame && ReferenceEquals(frame.Camera, camera));
                        if (remove is not null)
                        {
                            parent.Children.Remove(remove);
                        }
                    }
                    // An empty group is removed. For example, deleting a server's last camera
                    // drops its whole group root.
                    if (parent.Children.Any() is false)
                    {
                        changer.RemoveGroupRoot(cameras.Key, GroupName);
                    }
                }
            });
        }
        private void OnCamerasAdded(object sender, CamerasAddedEventArgs e)
        {
            DelayChangeTree(changer =>
            {
                foreach (var cameras in e.Cameras.GroupBy(c => c.ServerId))
                {
                    var cameraRoot = changer.GetOrAddGroupRoot(cameras.Key, GroupName);    //Create the root if it's missing
                    if (cameraRoot is null)
                        continue;

                    // Filtered cameras are skipped, and a camera whose Id is already a child is
                    // not added twice.
                    foreach (var camera in cameras.Where(c => CameraFilter?.Invoke(c) ?? true))
                    {
                        if (!cameraRoot.Children.Contains((NavigationItem c) => ((Views.Data.CameraViewFrame) c.ViewFrame).CameraId == camera.Id))
                        {
                            cameraRoot.Children.Add(ItemHelper.CreateChild(camera, cameraRoot, SortProperty, toolTipProvider(camera)));
                        }
                    }
                }
            });
        }
        private void OnCamerasChanged(object sender, CamerasChangedEventArgs e)
        {
            DelayChangeTree(changer =>
            {
                foreach (var cameras in e.Cameras.GroupBy(c => c.ServerId))
                {
                    // Changes only update items that already exist: no root is created and the
                    // filter is not applied again.
                    var cameraRoot = changer.GetGroupRoot(cameras.Key, GroupName);
                    if (cameraRoot is null)
                        continue;

                    foreach (var camera in cameras)
                    {
                        // Matched by reference as on delete, and only the frame's Name is copied
                        // from the camera.
                        var existingCamera = cameraRoot.Children.FirstOrDefault(i => i.ViewFrame is Views.Data.CameraViewFrame frame && ReferenceEquals(frame.Camera, camera));
                        if (existingCamera != null)
                        {
                            ((Views.Data.CameraViewFrame)existingCamera.ViewFrame).Name = camera.Name;
                        }
                    }
                }
            });
        }
    }
}
