/*
 * Stores what a camera can do, such as PTZ, focus, audio, snapshots, dewarping and removable
 * overlays, along with the data those features use. Each property reads and writes its value
 * through the Get/Set pair inherited from Notifier rather than through its own field. A static
 * instance built by the default constructor is exposed to all callers. Clone produces a separate
 * object carrying the same values.
 */
using Telvonex.UI.Mvvm;
using System;
using System.Collections.Generic;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Common.Cameras.Data
{
    public class CameraCapabilities : Notifier, ICloneable
    {
        /// <summary>
        /// Sets eleven flags to false and starts the overlay list empty, so
        /// RemovableOverlayEnabledDtos is non-null on a fresh instance. HasTraverse,
        /// SupportsDewarp, SupportsLicencePlate, TiltOrientation, VideoTransforms, LensParameters
        /// and TransformTable are not assigned here.
        /// </summary>
        public CameraCapabilities()
        {
            HasPtz = false;
            HasAreaZoom = false;
            HasPtzMoveToCenter = false;
            HasPtzAutotracking = false;
            HasFocus = false;
            HasMotionDetection = false;
            HasAudio = false;
            SupportsImageConfiguration = false;
            SupportsSnapshot = false;
            OverrideColor = false;
            RemovableOverlayEnabledDtos = new List<RemovableOverlayEnabledDto>();
            SupportsRemovableOverlays = false;
        }

        /// <summary>
        /// Clone and the DTO converter both assign this list by reference, so several objects can
        /// hold the same list instance.
        /// </summary>
        public IReadOnlyList<RemovableOverlayEnabledDto> RemovableOverlayEnabledDtos
        {
            get => Get<IReadOnlyList<RemovableOverlayEnabledDto>>();
            set => Set(value);
        }

        public bool SupportsRemovableOverlays
        {
            get => Get<bool>();
            set => Set(value);
        }

        public IReadOnlyList<VideoTransform> VideoTransforms
        {
            get => Get<IReadOnlyList<VideoTransform>>();
            set => Set(value);
        }

        public bool HasPtz
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool HasAreaZoom
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool HasPtzMoveToCenter
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool HasPtzAutotracking
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool HasTraverse
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool HasFocus
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool HasMotionDetection
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool HasAudio
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool SupportsImageConfiguration
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool SupportsSnapshot
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool OverrideColor
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// One instance is shared by every caller, and its setters are public, so assigning a
        /// property on it changes what every reader of NullCapabilities sees.
        /// </summary>
        public static CameraCapabilities NullCapabilities { get; } = new CameraCapabilities();

        public WindowsClientApi.Video.Cameras.TiltOrientationType TiltOrientation
        {
            get => Get<WindowsClientApi.Video.Cameras.TiltOrientationType>();
            set => Set(value);
        }

        public bool SupportsDewarp
        {
            get => Get<bool>();
            set => Set(value);
        }

        public LensParameters LensParameters
        {
            get => Get<LensParameters>();
            set => Set(value);
        }

        public TransformTable TransformTable
        {
            get => Get<TransformTable>();
            set => Set(value);
        }

        /// <summary>
        /// Computed on each read from TransformTable rather than stored, so it follows any later
        /// assignment to TransformTable.
        /// </summary>
        public bool HasTransformTable => TransformTable != null;

        public bool SupportsLicencePlate
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Copies every settable property into a new instance. Both lists are assigned by
        /// reference, so the clone and the source share the same list objects. The result is typed
        /// as object to meet ICloneable, so callers must cast it.
        /// </summary>
        public object Clone()
        {
            return new CameraCapabilities
            {
                HasPtz = HasPtz,
                HasAreaZoom = HasAreaZoom,
                HasPtzMoveToCenter = HasPtzMoveToCenter,
                HasPtzAutotracking = HasPtzAutotracking,
                HasTraverse = HasTraverse,
                HasFocus = HasFocus,
                HasMotionDetection = HasMotionDetection,
                HasAudio = HasAudio,
                SupportsImageConfiguration = SupportsImageConfiguration,
                SupportsSnapshot = SupportsSnapshot,
                VideoTransforms = VideoTransforms,
                OverrideColor = OverrideColor,
                RemovableOverlayEnabledDtos = RemovableOverlayEnabledDtos,
                SupportsRemovableOverlays = SupportsRemovableOverlays,
                TiltOrientation = TiltOrientation,
                SupportsDewarp = SupportsDewarp,
                LensParameters = LensParameters,
                TransformTable = TransformTable,
                SupportsLicencePlate = SupportsLicencePlate
            };
        }
    }
}
