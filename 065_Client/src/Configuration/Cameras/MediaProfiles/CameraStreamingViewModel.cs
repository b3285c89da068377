/*
 * Camera view model that carries the media profile data and audio flags loaded for streaming
 * configuration, and adds the formatted profile values to the base filter list. The audio flags
 * and the container are stored through the base Get/Set, while the two dto properties are plain
 * auto-properties.
 */
namespace Client.Configuration.Cameras.MediaProfiles
{
    using System;
    using System.Collections.Generic;

    using Telvonex.ClientCommunication.Servers;

    using Client.Common.Cameras.Data;
    using Client.Common.Cache.Cameras;
    using Client.Common.UI;
    using Client.Common.UI.Controls.CustomToolTip;
    using Client.Common.Snapshots;

    using WindowsClientApi.Streaming.MediaStreaming;

    public class CameraStreamingViewModel : CameraViewModel
    {
        public CameraStreamingViewModel(
            IServerInformationService serverInformationService,
            IPosterFrameService posterFrameService,
            Func<CameraModel, ICameraToolTipViewModel> toolTipProvider,
            CameraModel camera) : base(serverInformationService, posterFrameService, toolTipProvider, camera)
        {
        }

        /// <summary>
        /// Both shortcuts read through Camera, and ApiMode also reads through Camera.Device, so
        /// they throw NullReferenceException if either is null.
        /// </summary>
        public ServerId ServerId => Camera.ServerId;

        public WindowsClientApi.DeviceHandling.Devices.ApiModeDto ApiMode => Camera.Device.ApiMode;

        public MediaProfileConfigurationsDto MediaProfileConfigurationsDto { get; set; }

        public AverageBitrateValuesDto AverageBitrateValuesDto { get; set; }

        public bool IsSpeakerEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsMicrophoneEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public MediaProfileContainer MediaProfileContainer
        {
            get => Get<MediaProfileContainer>();
            set => Set(value);
        }

        /// <summary>
        /// A null base list passes through as null. Otherwise three entries are appended: the high,
        /// low and medium formatted values. With no MediaProfileContainer each entry is null, so
        /// the array is three longer either way.
        /// </summary>
        public override object[] GetFilterableObjects()
        {
            var baseFilterableObjects = base.GetFilterableObjects();

            if (baseFilterableObjects == null)
            {
                return null;
            }

            var filterableObjects = new List<object>(baseFilterableObjects);
            filterableObjects.AddRange(new List<object>()
            {
                this.MediaProfileContainer?.HighFormatted,
                this.MediaProfileContainer?.LowFormatted,
                this.MediaProfileContainer?.MediumFormatted
            });

            return filterableObjects.ToArray();
        }
    }
}
