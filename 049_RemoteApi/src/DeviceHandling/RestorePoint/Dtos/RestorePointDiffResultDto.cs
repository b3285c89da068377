/*
 * Defines the result codes of a restore point comparison and the kinds of item a restore point
 * holds, as two data contract enums serialized by member name. Every member carries [EnumMember]
 * and takes the implicit value one above the member before it.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.RestorePoint.Dtos
{
    /// <summary>
    /// Ok is 0, so an unset value reads as Ok; the last member, Unreachable, is 8.
    /// </summary>
    [DataContract]
    public enum RestorePointDiffResultCodeDto
    {
        [EnumMember]
        Ok,
        [EnumMember]
        CommunicationError,
        [EnumMember]
        InvalidCredentials,
        [EnumMember]
        Error,
        [EnumMember] DeviceCommunicationError,
        [EnumMember] HttpError,
        [EnumMember] InternalError,
        [EnumMember] SuccessfulRestore,
        [EnumMember] Unreachable,
    }

    [DataContract]
    public enum RestorePointItemTypeDto
    {
        [EnumMember]
        Parameter,
        [EnumMember]
        ActionRule,
        [EnumMember]
        StreamProfile,
        [EnumMember]
        PrivacyMask,
        [EnumMember]
        PrivacyMaskPtz,
        [EnumMember]
        Vmd1,
        [EnumMember]
        Vmd2,
        [EnumMember] Action,
        [EnumMember] DeviceConfiguration,
        [EnumMember] DynamicPrivacyMask,
        [EnumMember] ExcludedWindows,
        [EnumMember] FixedPrivacyMask,
        [EnumMember] FocusedWindow,
        [EnumMember] IncludedWindows,
        [EnumMember] MotionDetectionVideoChannelApplication,
        [EnumMember] MotionDetectionVideoSource,
        [EnumMember] MotionDetectionWindows,
        /// <summary>
        /// PtzPrivacyMask (17) and StreamProfiles (18) are members in their own right, not names
        /// for PrivacyMaskPtz (4) or StreamProfile (2), and each is sent under its own name.
        /// </summary>
        [EnumMember] PtzPrivacyMask,
        [EnumMember] StreamProfiles,
    }
}
