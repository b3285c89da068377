/*
 * Error value that pairs an ErrorCode with a readable message. The public constructor takes free
 * text and always uses ErrorCode.Fail, the code-only constructor picks a fixed message for the
 * code, and the two-argument constructor stores both as given. Code and Message cannot change
 * after construction, and the engine copies them into report errors.
 */
namespace Telvonex.Brividor.RecordingEngineAmp
{
    public class Error
    {
        public Error(string message)
        {
            Code = ErrorCode.Fail;
            Message = message;
        }
        internal Error(ErrorCode code)
        {
            Code = code;

            // Each listed code gets a fixed message; any other code, Fail included, falls to the
            // default and is formatted by enum name, e.g. "Unexpected error. Code: Fail", or by
            // its number if the value is undefined.
            switch (code)
            {
                case ErrorCode.NoError:
                    Message = "No error";
                    break;
                case ErrorCode.Cancelled:
                    Message = "Operation was cancelled";
                    break;
                case ErrorCode.Initialization:
                    Message = "Initialization error";
                    break;
                case ErrorCode.Configuration:
                    Message = "Configuration error";
                    break;
                case ErrorCode.DeviceUnavailable:
                    Message = "Could not connect to device";
                    break;
                case ErrorCode.DeviceAuthentication:
                    Message = "Access denied";
                    break;
                case ErrorCode.ServiceUnavailable:
                    Message = "Service unavailable";
                    break;
                case ErrorCode.StorageUnavailable:
                    Message = "Storage unavailable";
                    break;
                case ErrorCode.NoDataReceived:
                    Message = "No data received";
                    break;
                case ErrorCode.StreamLost:
                    Message = "The device stream ended while expecting more data";
                    break;
                case ErrorCode.Storage:
                    Message = "Storage error";
                    break;
                case ErrorCode.NasAuthentication:
                    Message = "NAS authentication failed";
                    break;
                case ErrorCode.Recording:
                    Message = "Failed to write data to storage";
                    break;
                default:
                    Message = string.Format("Unexpected error. Code: {0}", code);
                    break;
            }
        }
        internal Error(ErrorCode code, string message)
        {
            Code = code; 
            Message = message;
        }
        /// <summary>
        /// Both getters are internal, so code outside the assembly can create an Error through the
        /// public constructor but cannot read its code or message.
        /// </summary>
        internal ErrorCode Code { get; private set; }
        internal string Message { get; private set; }
    }
}
