/*
 * Lists what a camera can do as flags, plus its lens parameters and tilt orientation. The main
 * constructor sets the eleven original members. The later members have public setters, are filled
 * after construction, and stay false or null until assigned.
 */
using Telvonex.Core.Contracts;
using System.Runtime.Serialization;

using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Cameras {
	[DataContract]
	public class CameraCapabilitiesDto : Dto {

        public CameraCapabilitiesDto(
			bool hasMicrophone,
			bool hasSpeaker,
			bool hasPtz,
			bool hasTraverse,
			bool hasFocus,
            bool hasMotionDetection,
            bool supportsImageConfiguration,
			bool supportsDewarp,
			bool supportsSnapshot,
			LensParametersDto lensParameters,
			TiltOrientationType tiltOrientation) {

            HasMicrophone = hasMicrophone;
			HasSpeaker = hasSpeaker;
			HasPtz = hasPtz;
			HasTraverse = hasTraverse;
			HasFocus = hasFocus;
            HasMotionDetection = hasMotionDetection;
            SupportsImageConfiguration = supportsImageConfiguration;
			SupportsDewarp = supportsDewarp;
			SupportsSnapshot = supportsSnapshot;
			LensParameters = lensParameters;
			TiltOrientation = tiltOrientation;
		}

		/// <summary>
		/// Reports no capability: every flag is false, there are no lens parameters, and tilt is
		/// NotApplicable. DataContractSerializer doesn't run this constructor, so deserialized
		/// values come from the payload.
		/// </summary>
		public CameraCapabilitiesDto()
			: this(false, false, false, false, false, false, false, false, false, null, TiltOrientationType.NotApplicable) {}

		[DataMember]
		public bool HasMicrophone {
            get;
            private set;
        }

		[DataMember]
		public bool HasSpeaker {
            get;
            private set;
        }
        
		[DataMember]
		public bool HasMotionDetection {
            get;
            private set;
        }

        /// <summary>
        /// Unlike the other constructor-set flags, this one has a public setter and can change
        /// after construction.
        /// </summary>
        [DataMember]
        public bool SupportsImageConfiguration {
            get;
            set;
        }

		[DataMember]
		public bool HasPtz {
            get;
            private set;
        }

		[DataMember]
		public bool HasTraverse {
            get;
            private set;
        }

		[DataMember]
		public bool HasFocus {
            get;
            private set;
        }

		[DataMember]
		public TiltOrientationType TiltOrientation {
            get;
            private set;
        }

		[DataMember]
		public bool SupportsDewarp {
            get;
            private set;
        }

		[DataMember]
		public LensParametersDto LensParameters {
            get;
            private set;
        }

        [DataMember]
        public bool SupportsSnapshot {
            get;
            private set;
        }
    
        // The members below are the ones the client's camera cache reads (Client.Common.Cameras.DtoDOConverter).
        [DataMember]
        public bool HasAreaZoom { get; set; }

        [DataMember]
        public bool HasPtzMoveToCenter { get; set; }

        /// <summary>
        /// HasAudio is set on its own and isn't derived from HasMicrophone or HasSpeaker.
        /// </summary>
        [DataMember]
        public bool HasAudio { get; set; }

        /// <summary>
        /// No constructor sets VideoTransforms or RemovableOverlayEnabledDtos, so both are null
        /// until assigned.
        /// </summary>
        [DataMember]
        public System.Collections.Generic.IReadOnlyList<VideoTransformDto> VideoTransforms { get; set; }

        [DataMember]
        public bool IsPtzAutotrackingSupported { get; set; }

        [DataMember]
        public bool OverrideColor { get; set; }

        [DataMember]
        public System.Collections.Generic.IReadOnlyList<RemovableOverlayEnabledDto> RemovableOverlayEnabledDtos { get; set; }

        /// <summary>
        /// SupportsRemovableOverlay and the RemovableOverlayEnabledDtos list above are set
        /// separately, and nothing here keeps them consistent.
        /// </summary>
        [DataMember]
        public bool SupportsRemovableOverlay { get; set; }
    }
}
