/*
 * Defines the error value that monitors carry and report, and an exception that wraps one such
 * value so it can cross a throw and be caught whole. An Error holds a code and a message. The
 * public constructor always uses the Fail code with the caller's text. The internal constructors
 * either map a known code to a fixed message or take both code and message as given.
 */
using System;

namespace Telvonex.BRIVIDOR.RecordingEngineAMP
{
    /// <summary>
    /// Uses the error's message as the exception message, so error must not be null; the Error
    /// object is kept so catch blocks can read its code.
    /// </summary>
    class ErrorException : Exception
    {
        public ErrorException(Error error)
            : base(error.Message)
        {
            Error = error;
        }

        public ErrorException(Error error, Exception innerException)
            : base(error.Message, innerException)
        {
            Error = error;
        }

        public Error Error { get; private set; }
    }

    public class Error
    {
        public Error(string message)
        {
            Code = ErrorCode.Fail;
            Message = message;
        }

        /// <summary>
        /// Picks a fixed message for each listed code; any other code, including Fail, goes to the
        /// default, which formats the enum value into the text.
        /// </summary>
        internal Error(ErrorCode code)
        {
            Code = code;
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
                    Message = String.Format("Unexpected error. Code: {0}", code);
                    break;
            }
        }

        /// <summary>
        /// Keeps the caller's message even when the code has a standard one in the switch above.
        /// </summary>
        internal Error(ErrorCode code, string message)
        {
            Code = code;
            Message = message;
        }

        internal ErrorCode Code { get; private set; }

        internal string Message { get; private set; }
    }
}
