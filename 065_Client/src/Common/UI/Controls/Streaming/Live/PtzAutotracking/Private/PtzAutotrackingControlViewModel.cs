using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Client.Views.Cameras.Modules.PtzAutotracking;
using Client.Views.Data;
using WindowsClientApi.Common;
using WindowsClientApi.VideoSourceHandling.PtzAutotracking;

namespace Client.Common.UI.Controls.Streaming.Live.PtzAutotracking.Private
{
    /// <summary>
    /// The autotracking overlay of one live camera view: the objects and zones the camera reports
    /// while its stream runs, and the object the user picks as the tracking target.
    /// </summary>
    public class PtzAutotrackingControlViewModel : ViewModelBase, IPtzAutotrackingControlViewModel
    {
        private static readonly IReadOnlyList<AutotrackingObject> NoObjects = new AutotrackingObject[0];
        private static readonly IReadOnlyList<AutotrackingZone> NoZones = new AutotrackingZone[0];

        private readonly IPtzAutotrackingService autotrackingService;
        private readonly object syncLock = new object();
        private CancellationTokenSource subscriptionCts;

        public PtzAutotrackingControlViewModel(IPtzAutotrackingService autotrackingService)
        {
            this.autotrackingService = autotrackingService;
            Objects = NoObjects;
            Zones = NoZones;
        }

        public IdDto CameraId { get; set; }

        public bool IsAutotrackingControlVisible
        {
            get => Get<bool>();
            set => Set(value);
        }

        public BindableSize VideoSurfaceSize
        {
            get => Get<BindableSize>();
            set => Set(value);
        }

        /// <summary>
        /// Cameras without an id get no CameraId, which ends the subscription for them.
        /// </summary>
        public CameraViewFrame CameraViewFrame
        {
            get => Get<CameraViewFrame>();
            set
            {
                Set(value);
                CameraId = value?.Camera?.Id is int id ? new IdDto((Guid)value.Camera.ServerId, id) : null;
                UpdatePtzAutotracking();
            }
        }

        public bool IsSelectedAndActive
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsLiveSource
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsCameraStreaming
        {
            get => Get<bool>();
            set
            {
                Set(value);
                UpdatePtzAutotracking();
            }
        }

        public IReadOnlyList<AutotrackingObject> Objects
        {
            get => Get<IReadOnlyList<AutotrackingObject>>();
            private set => Set(value);
        }

        public IReadOnlyList<AutotrackingZone> Zones
        {
            get => Get<IReadOnlyList<AutotrackingZone>>();
            private set => Set(value);
        }

        /// <summary>
        /// The overlay shows on live streams of cameras with autotracking that the user may steer;
        /// only then are the camera's events subscribed to.
        /// </summary>
        public void UpdatePtzAutotracking()
        {
            var camera = CameraViewFrame?.Camera;
            IsAutotrackingControlVisible = IsLiveSource && IsCameraStreaming && CameraId != null
                && camera?.Capabilities?.HasPtzAutotracking == true
                && camera.UserPrivileges?.HasPtzAccess == true;

            if (IsAutotrackingControlVisible)
            {
                Subscribe(CameraId);
            }
            else
            {
                Unsubscribe();
            }
        }

        /// <summary>
        /// An object id of -1 stops the tracking.
        /// </summary>
        public Task<bool> SetPtzAutotrackingObjectAsync(IdDto cameraId, int objectId)
        {
            return autotrackingService.TrySetPtzAutotrackingTargetAsync(this, cameraId, objectId);
        }

        public override void OnUnloaded()
        {
            Unsubscribe();
            base.OnUnloaded();
        }

        private void Subscribe(IdDto cameraId)
        {
            CancellationToken ct;
            lock (syncLock)
            {
                if (subscriptionCts != null)
                {
                    return;
                }

                subscriptionCts = new CancellationTokenSource();
                ct = subscriptionCts.Token;
            }

            autotrackingService.SubscribeToPtzAutotrackingEventsAsync(cameraId, e =>
            {
                if (!ct.IsCancellationRequested)
                {
                    Objects = e.Objects != null ? new List<AutotrackingObject>(e.Objects) : NoObjects;
                    Zones = e.Zones != null ? new List<AutotrackingZone>(e.Zones) : NoZones;
                }
            }, ct).FailOnFaulted();
        }

        private void Unsubscribe()
        {
            lock (syncLock)
            {
                subscriptionCts?.Cancel();
                subscriptionCts?.Dispose();
                subscriptionCts = null;
            }

            Objects = NoObjects;
            Zones = NoZones;
        }
    }
}
