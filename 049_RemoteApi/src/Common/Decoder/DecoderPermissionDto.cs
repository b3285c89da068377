namespace WindowsClientApi.Common.Decoder
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Whether the user may use one decoder (a device of the server).
    /// </summary>
    [DataContract]
    public class DecoderPermissionDto
    {
        public DecoderPermissionDto(int deviceId, bool hasAccess)
        {
            DeviceId = deviceId;
            HasAccess = hasAccess;
        }

        [DataMember]
        public int DeviceId { get; private set; }

        [DataMember]
        public bool HasAccess { get; private set; }
    }
}
