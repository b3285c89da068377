namespace WindowsClientApi.DeviceHandling.RestorePoint
{
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;

    /// <summary>
    /// A camera of the replaced device whose place in the views the new device's camera takes.
    /// </summary>
    [DataContract]
    public class ReplaceCameraViewSelectionInfoDto
    {
        [DataMember]
        public IdDto OldCameraId { get; set; }

        [DataMember]
        public IdDto NewCameraId { get; set; }
    }
}
