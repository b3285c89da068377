/*
 * Groups, per image setting, what a camera can do with it. Each member is a capability object
 * whose kind (integer range, selectable list, free string or boolean) tells a client how the
 * matching value in ImageSettingsDto may be edited. A null member carries no capability data for
 * that setting. The two backlight variants have no storage of their own and read and write the
 * plain backlight member.
 */
namespace WindowsClientApi.Video.ImageConfiguration
{
    using WindowsClientApi.Common;
    using System.Runtime.Serialization;
    
    [DataContract]
    public class ImageCapabilitiesDto : Dto
    {
        [DataMember]
        public IntegerCapabilityDto Brightness { get; set; }

        [DataMember]
        public IntegerCapabilityDto ColorLevel { get; set; }

        [DataMember]
        public IntegerCapabilityDto Contrast { get; set; }

        [DataMember]
        public IntegerCapabilityDto DynamicContrastLevel { get; set; }

        [DataMember]
        public SelectableStringCapabilityDto ImageRotation { get; set; }

        [DataMember]
        public StringCapabilityDto AutoRotation { get; set; }

        [DataMember]
        public BoolCapabilityDto IsAutoRotationEnabled { get; set; }

        [DataMember]
        public BoolCapabilityDto IsBacklightCompensationEnabled { get; set; }

        /// <summary>
        /// Reads and writes IsBacklightCompensationEnabled. Setting this, the Ptz variant or the
        /// base member changes all three, and the one value is still serialized under each of the
        /// three names.
        /// </summary>
        [DataMember]
        public BoolCapabilityDto IsBacklightCompensationEnabledNonPtz
        {
            get { return this.IsBacklightCompensationEnabled; }
            set { this.IsBacklightCompensationEnabled = value; }
        }

        [DataMember]
        public BoolCapabilityDto IsBacklightCompensationEnabledPtz
        {
            get { return this.IsBacklightCompensationEnabled; }
            set { this.IsBacklightCompensationEnabled = value; }
        }

        [DataMember]
        public BoolCapabilityDto IsDynamicContrastEnabled { get; set; }

        [DataMember]
        public BoolCapabilityDto IsMirrorImageEnabled { get; set; }

        [DataMember]
        public IntegerCapabilityDto Sharpness { get; set; }

        [DataMember]
        public SelectableStringCapabilityDto WhiteBalance { get; set; }
    }
}
