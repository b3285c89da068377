namespace WindowsClientApi.Common.RubicDecoder
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Data transfer object representing a decoder response.
    /// </summary>
    [DataContract]
    public class DecoderResponseDto : Dto
    {
        /// <summary>
        /// Initialize <see cref="DecoderResponseDto"/> instance.
        /// </summary>
        /// <param name="errors">List of errors</param>
        public DecoderResponseDto(IEnumerable<DecoderErrorDto> errors)
        {
            // An empty sequence means the call had no errors. The sequence is stored unevaluated,
            // so a lazy query runs again on each enumeration.
            Errors = errors;
        }

        /// <summary>
        /// Error(s)
        /// </summary>
        [DataMember]
        public IEnumerable<DecoderErrorDto> Errors { get; }
    }
}
