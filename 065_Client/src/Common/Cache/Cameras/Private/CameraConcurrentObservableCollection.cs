/*
 * Holds camera view models for accessible cameras, filtered by the optional CheckCamera and
 * CheckPermissions predicates and kept in step with camera cache events. Subscribe reconciles
 * current contents against the cache's accessible cameras and then attaches to add and delete
 * events; Unsubscribe detaches them along with the item handlers. IsChecked changes on contained
 * view models are forwarded through IsCameraChecked and, when the all-checked state flips, through
 * IsAllCamerasCheckedChanged. The predicates are applied only when cameras are reconciled or
 * added, so they should be set before Subscribe.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using Client.Configuration.Server.UserPermission;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Common.Cache.Cameras.Private;

[SuppressMessage("Roslynator", "RCS1250:Use implicit/explicit object creation.", Justification = "<Pending>")]
internal class CameraConcurrentObservableCollection : ConcurrentObservableCollection<CameraViewModel>, ICameraConcurrentObservableCollection
{
	private readonly ICacheService cacheService;
	private readonly ICameraCacheService cameraCacheService;
	private readonly Func<CameraModel, CameraViewModel> cameraViewModelProvider;

	public CameraConcurrentObservableCollection(ICacheService cacheService, ICameraCacheService cameraCacheService, Func<CameraModel, CameraViewModel> cameraViewModelProvider)
	{
		this.cacheService = cacheService;
		this.cameraCacheService = cameraCacheService;
		this.cameraViewModelProvider = cameraViewModelProvider;
	}

	public event EventHandler<EventArgs<bool>> IsAllCamerasCheckedChanged;

	public event EventHandler<EventArgs<bool>> IsCameraChecked;

	/// <summary>
	/// When null, no permission check applies; a null CheckCamera lets every camera through.
	/// </summary>
	public Func<TotalUserPermissionsDto, bool> CheckPermissions { get; set; }
	public Func<CameraModel, bool> CheckCamera { get; set; }

	public bool IsAllCamerasChecked { get; private set; }

	public void Subscribe()
	{
		// Kept view models are those whose camera is still accessible; the rest are removed and
		// unhooked, and only cameras without a view model get new ones. For example, with contents
		// A, B and accessible cameras B, C: A is removed, B is kept and C is created.
		List<CameraModel> remainingCameras = cameraCacheService.AccessibleCameras.Where(IsAccessible).ToList();
		foreach (CameraViewModel item in ToList())
		{
			if (remainingCameras.Contains(item.Camera))
			{
				remainingCameras.Remove(item.Camera);
			}
			else
			{
				Remove(item);
				item.PropertyChanged -= ItemOnPropertyChanged;
			}
		}
		if (remainingCameras.Any())
		{
			List<CameraViewModel> newViewModels = (from c in remainingCameras
				select cameraViewModelProvider(c)).ToList();
			AddRange(newViewModels);
			foreach (CameraViewModel newViewModel in newViewModels)
			{
				newViewModel.PropertyChanged += ItemOnPropertyChanged;
			}
		}
		// The cache events are attached only after the initial reconcile has finished.
		cameraCacheService.CamerasAdded += OnCamerasAdded;
		cameraCacheService.CameraDeleted += OnCameraDeleted;
	}

	public void Unsubscribe()
	{
		cameraCacheService.CamerasAdded -= OnCamerasAdded;
		cameraCacheService.CameraDeleted -= OnCameraDeleted;
		// Items stay in the collection; only their handlers are removed.
		foreach (CameraViewModel item in this)
		{
			item.PropertyChanged -= ItemOnPropertyChanged;
		}
	}

	private bool IsAccessible(CameraModel c)
	{
		if (CheckCamera != null && !CheckCamera(c))
		{
			return false;
		}
		if (CheckPermissions == null)
		{
			return true;
		}
		try
		{
			// A null cache or NoPermissions rejects the camera; a missing cache throws, which is
			// logged, and the camera is rejected too.
			TotalUserPermissionsDto totalUserPermissionsDto = cacheService.GetCache<IUserPermissionCache>(c.ServerId)?.Permissions;
			if (totalUserPermissionsDto == null || totalUserPermissionsDto == TotalUserPermissionsDto.NoPermissions)
			{
				return false;
			}
			return CheckPermissions(totalUserPermissionsDto);
		}
		catch (CacheNotFoundException exception)
		{
			Log.Warn(exception);
		}
		return false;
	}

	private void OnCamerasAdded(object sender, CamerasAddedEventArgs e)
	{
		IList<CameraViewModel> list;
		try
		{
			// Added cameras must also have HasAccess, on top of the predicates. If the collection
			// is disposed, the error is logged and nothing is hooked.
			list = e.Cameras.Where((CameraModel c) => c.UserPrivileges.HasAccess && IsAccessible(c)).Select(cameraViewModelProvider).ToList();
			AddRange(list);
		}
		catch (ObjectDisposedException exception)
		{
			Log.Warn($"Could not add new cameras: {exception}");
			return;
		}
		foreach (CameraViewModel item in list)
		{
			item.PropertyChanged += ItemOnPropertyChanged;
		}
	}

	private void OnCameraDeleted(object sender, CamerasDeletedEventArgs e)
	{
		foreach (CameraModel camera in e.Cameras)
		{
			// Matches by reference to the deleted camera model.
			CameraViewModel cameraViewModel = FirstOrDefault((CameraViewModel c) => (object)c.Camera == camera);
			if (cameraViewModel != null)
			{
				Remove(cameraViewModel);
				cameraViewModel.PropertyChanged -= ItemOnPropertyChanged;
			}
		}
	}

	private void ItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		if (e.PropertyName != "IsChecked")
		{
			return;
		}
		EventHandler<EventArgs<bool>> isCameraChecked = this.IsCameraChecked;
		isCameraChecked?.Invoke(sender, new EventArgs<bool>((sender as CameraViewModel)?.IsChecked ?? false));
		// For example, with three items of which two are checked, checking the third makes this
		// true; if the flag was false, true is raised once.
		bool areAllChecked = this.All((CameraViewModel i) => i.IsChecked);
		if (areAllChecked && !IsAllCamerasChecked)
		{
			IsAllCamerasChecked = true;
			EventHandler<EventArgs<bool>> isAllCamerasCheckedChanged = this.IsAllCamerasCheckedChanged;
			isAllCamerasCheckedChanged?.Invoke(this, new EventArgs<bool>(true));
		}
		else if (!areAllChecked && IsAllCamerasChecked)
		{
			IsAllCamerasChecked = false;
			EventHandler<EventArgs<bool>> isAllCamerasCheckedChanged = this.IsAllCamerasCheckedChanged;
			isAllCamerasCheckedChanged?.Invoke(this, new EventArgs<bool>(false));
		}
	}
}
