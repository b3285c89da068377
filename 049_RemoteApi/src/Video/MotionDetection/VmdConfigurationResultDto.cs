/*
 * Reports whether a motion detection configuration was applied and, on failure, an error type and
 * message.
 */
namespace WindowsClientApi.Video.MotionDetection
{
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    [DataContract]
    public class VmdConfigurationResultDto : Dto
    {
        /// <summary>
        /// Success form: ErrorMessage stays null and ErrorType keeps its enum default.
        /// </summary>
        public VmdConfigurationResultDto(bool isSuccess)
        {
            this.IsSuccess = isSuccess;
        }

        /// <summary>
        /// Chains to the one-argument constructor to set IsSuccess, then adds the error details.
        /// </summary>
        public VmdConfigurationResultDto(bool isSuccess, VmdConfigurationResultType errorType, string errorMessage)
            : this(isSuccess)
        {
            this.ErrorType = errorType;
            this.ErrorMessage = errorMessage;
        }

        private VmdConfigurationResultDto()
        {
        }

        [DataMember]
        public string ErrorMessage { get; private set; }

        [DataMember]
        public VmdConfigurationResultType ErrorType { get; private set; }

        [DataMember]
        public bool IsSuccess { get; private set; }
    }
}
