using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cameras.Data;
using Client.Common.UI;
using System;
using System.Collections.Generic;

namespace Client.Common.Cache.Cameras
{
    /// <summary>
    /// Cameras from all servers.
    /// </summary>
    public interface ICameraCacheService : IAggregatedCacheService
    {
        event EventHandler<CamerasAddedEventArgs> CamerasAdded;
        event EventHandler<CamerasChangedEventArgs> CamerasChanged;
        /// <summary>
        /// This event is raised when cameras are deleted, even though it is named in the singular.
        /// </summary>
        event EventHandler<CamerasDeletedEventArgs> CameraDeleted;
        event EventHandler<RecordingStateChangedEventArgs> RecordingStateChanged;
        event EventHandler<TelvonexRecorderChangedEventArgs> TelvonexRecorderNetworkStateChanged;

        /// <summary>
        /// Only the cameras the user is allowed to access, which is a subset of CameraList.
        /// </summary>
        IEnumerable<CameraModel> AccessibleCameras { get; }

        IEnumerable<CameraModel> CameraList { get; }

        /// <summary>
        /// Returns the camera with the given id from the cache.
        /// </summary>
        CameraModel FindCamera(CameraId id);

        /// <summary>
        /// Returns the cameras that belong to one device.
        /// </summary>
        IReadOnlyList<CameraModel> FindCamerasForDevice(DeviceId deviceId);

        /// <summary>
        /// Never returns null, because a placeholder is created for a camera that is not yet known.
        /// </summary>
        CameraModel FindOrCreatePlaceholder(CameraId id);
    }

    /// <summary>
    /// Camera view models whose checked state can be toggled.
    /// </summary>
    public interface ICameraConcurrentObservableCollection : IConcurrentObservableCollection<CameraViewModel>
    {
        /// <summary>
        /// Raised when the all-checked state changes.
        /// </summary>
        event EventHandler<Telvonex.Core.Threading.EventArgs<bool>> IsAllCamerasCheckedChanged;
        event EventHandler<Telvonex.Core.Threading.EventArgs<bool>> IsCameraChecked;

        /// <summary>
        /// The user permissions a camera needs in order to be listed.
        /// </summary>
        Func<WindowsClientApi.Common.UserHandling.PrincipalIdentity.TotalUserPermissionsDto, bool> CheckPermissions { get; set; }
        /// <summary>
        /// Decides whether a camera is added to the collection.
        /// </summary>
        Func<CameraModel, bool> CheckCamera { get; set; }
        bool IsAllCamerasChecked { get; }

        /// <summary>
        /// Starts following the camera cache. Call Unsubscribe when done, or the collection keeps
        /// receiving events.
        /// </summary>
        void Subscribe();

        void Unsubscribe();
    }
}
