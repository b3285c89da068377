using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Common.UI.Converters
{
    /// <summary>
    /// The text shown for the result of adding, editing or removing a device or camera.
    /// </summary>
    public static class DeviceOperationResultToStringConverter
    {
        /// <summary>
        /// Null when the result has no text (success results and results with no message).
        /// </summary>
        public static string GetText(DeviceOperationResult result, OperationTargetType targetType)
        {
            switch (result)
            {
                case DeviceOperationResult.Error:
                    return Resources.Device_OperationResult_Error;
                case DeviceOperationResult.NoContactError:
                case DeviceOperationResult.ConnectionFailed:
                    return Resources.Device_OperationResult_NoContactError;
                case DeviceOperationResult.CommunicationError:
                    return Resources.Device_OperationResult_CommunicationError;
                case DeviceOperationResult.UnauthorizedError:
                case DeviceOperationResult.Unauthenticated:
                case DeviceOperationResult.Unauthorized:
                    return Resources.Device_OperationResult_UnauthorizedError;
                case DeviceOperationResult.DuplicateRecordError:
                case DeviceOperationResult.DeviceExists:
                    return Resources.Device_OperationResult_DuplicateRecordError;
                case DeviceOperationResult.ConcurrentUpdateError:
                    return Resources.Device_OperationResult_ConcurrentUpdateError;
                case DeviceOperationResult.ModifyDeletedError:
                    return Resources.Device_OperationResult_ModifyDeletedError;
                case DeviceOperationResult.ObsoleteFirmwareVersion:
                    return Resources.Device_OperationResult_ObsoleteFirmwareVersion;
                case DeviceOperationResult.ModelNotSupported:
                    return Resources.Device_OperationResult_ModelNotSupported;
                case DeviceOperationResult.HasVideoSource:
                    return Resources.Device_OperationResult_HasVideoSource;
                case DeviceOperationResult.OutOfRangeVideoSource:
                    return Resources.Device_OperationResult_OutOfRangeVideoSource;
                case DeviceOperationResult.NotSameDevice:
                    return Resources.Device_OperationResult_NotSameDeviceError;
                case DeviceOperationResult.CertificateSetupFailed:
                    return Resources.Device_OperationResult_CertificateSetupFailed;
                case DeviceOperationResult.AccessControlCorrupt:
                    return Resources.Device_OperationResult_AccessControlCorrupt;
                case DeviceOperationResult.InvalidVideoView:
                    return Resources.Device_OperationResult_InvalidVideoView;
                case DeviceOperationResult.MaximumNumberOfProfilesReached:
                    return Resources.Device_OperationResult_MaxNumberOfProfilesReached;
                case DeviceOperationResult.CompanionLine:
                    return Resources.Device_OperationResult_CompanionLine;
                case DeviceOperationResult.FailedToConfigureNtp:
                    return Resources.Device_OperationResult_FailedToConfigureNtp;
                case DeviceOperationResult.InvalidPtzConfiguration:
                    return Resources.Device_OperationResult_InvalidPtzConfiguration;
                case DeviceOperationResult.MaxVideoSourcesReached:
                    return targetType == OperationTargetType.Camera ? Resources.Camera_OperationResult_MaximumVideoSourcesReached : Resources.Device_OperationResult_Error;
            }

            return null;
        }
    }
}
