/*
 * Holds the current value of each image setting, with member names matching those in
 * ImageCapabilitiesDto. Numeric and boolean members are nullable and strings are references, so
 * any member can be left without a value. Selectable settings hold a plain string rather than a
 * SelectableStringDto.
 */
namespace WindowsClientApi.Video.ImageConfiguration
{
    using WindowsClientApi.Common;
    using System.Runtime.Serialization;
    
    [DataContract]
    public class ImageSettingsDto : Dto
    {
        [DataMember]
        public int? Brightness { get; set; }

        [DataMember]
        public int? ColorLevel { get; set; }

        [DataMember]
        public int? Contrast { get; set; }

        [DataMember]
        public int? DynamicContrastLevel { get; set; }

        [DataMember]
        public string ImageRotation { get; set; }

        /// <summary>
        /// The rotation the camera picks itself when IsAutoRotationEnabled (one of the capability's Values).
        /// </summary>
        [DataMember]
        public string AutoRotation { get; set; }

        [DataMember]
        public bool? IsAutoRotationEnabled { get; set; }

        /// <summary>
        /// One value here, while the capability side exposes it under a base name, a Ptz name and a
        /// NonPtz name.
        /// </summary>
        [DataMember]
        public bool? IsBacklightCompensationEnabled { get; set; }

        [DataMember]
        public bool? IsDynamicContrastEnabled { get; set; }

        [DataMember]
        public bool? IsMirrorImageEnabled { get; set; }

        [DataMember]
        public int? Sharpness { get; set; }

        [DataMember]
        public string WhiteBalance { get; set; }
    }
}
