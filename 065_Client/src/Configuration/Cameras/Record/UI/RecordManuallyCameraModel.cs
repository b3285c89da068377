/*
 * Row model for the record-manually dialog that pairs a camera with its recording status, storage
 * and tooltip view model. Every property reads and writes through the base class's Get and Set.
 * Filtering exposes only the camera and the status.
 */
namespace Client.Configuration.Cameras.Record.UI
{
    using Client.Common;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using System;
    using Common.Cameras.Data;
    using Client.Configuration.Cameras.Record;
    using Client.Configuration.Storage.Management.Data;
    using Client.Common.UI.Controls.CustomToolTip;

    public class RecordManuallyCameraModel : DatabaseModel, IFilterable
    {
        public RecordManuallyCameraModel(int? id, int? version, ServerId serverId, Func<CameraModel, ICameraToolTipViewModel> toolTipProvider, CameraModel camera, RecordingStatus status, StorageModel storage)
          : base(id, version, serverId)
        {
            // The provider is called once, here, with the constructor's camera. Assigning Camera
            // later does not rebuild the tooltip, and the provider must not be null.
            this.ToolTipViewModel = toolTipProvider(camera);
            this.Camera = camera;
            this.Status = status;
            Storage = storage;
        }

        public CameraModel Camera
        {
            get { return this.Get<CameraModel>(); }
            set { this.Set(value); }
        }

        public StorageModel Storage
        {
            get { return this.Get<StorageModel>(); }
            set { this.Set(value); }
        }

        public RecordingStatus Status
        {
            get { return this.Get<RecordingStatus>(); }
            set { this.Set(value); }
        }

        public ICameraToolTipViewModel ToolTipViewModel
        {
            get { return this.Get<ICameraToolTipViewModel>(); }
            set { this.Set(value); }
        }

        /// <summary>
        /// Only Camera and Status are offered for filtering, so storage and tooltip text are never
        /// matched. Each call returns a new array.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[2]
            {
                this.Camera,
                this.Status
            };
        }
    }
}
