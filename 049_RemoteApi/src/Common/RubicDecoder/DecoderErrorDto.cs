namespace WindowsClientApi.Common.RubicDecoder
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Data transfer object representing a decoder error.
    /// </summary>
    [DataContract]
    public class DecoderErrorDto : Dto
    {
        /// <summary>
        /// Initialize <see cref="DecoderErrorDto"/> instance.
        /// </summary>
        /// <param name="deviceId">Device Id</param>
        /// <param name="errorCode"><see cref="DecoderErrorCodeDto"/> error code.</param>
        /// <param name="name">Device name, if any.</param>
        public DecoderErrorDto(int deviceId, DecoderErrorCodeDto errorCode, string name = null)
        {
            // Name is optional and defaults to null.
            DeviceId = deviceId;
            ErrorCode = errorCode;
            // Name stays settable after construction, unlike the other members.
            Name = name;
        }

        /// <summary>
        /// Device Id
        /// </summary>
        [DataMember]
        public int DeviceId { get; }

        /// <summary>
        /// Device name if failed to create json.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Error code.
        /// </summary>
        [DataMember]
        public DecoderErrorCodeDto ErrorCode { get; }

        /// <summary>
        /// The error in the newer decoders' terms (Muscha stream limits and rights included).
        /// </summary>
        [DataMember]
        public WindowsClientApi.Common.Decoder.DecoderResponseCodeDto ResponseCode { get; set; }
    }
}
