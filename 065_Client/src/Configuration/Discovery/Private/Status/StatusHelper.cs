/*
 * Converts a discovered-device status into the localized text shown to the user. Ready and any
 * status without a case map to an empty string, so callers get empty text rather than an exception
 * for an unlisted value.
 */
using Client.Properties;

namespace Client.Configuration.Discovery.Private.Status
{
	public static class StatusHelper
	{
		public static string ToUserFriendlyText(DiscoveredDeviceStatus status)
		{
			switch (status)
			{
				case DiscoveredDeviceStatus.Unknown:
					return Resources.CameraStatus_Unknown;

				case DiscoveredDeviceStatus.Ready:
					// A ready device shows no status text.
					return string.Empty;

				case DiscoveredDeviceStatus.Communicating:
					return Resources.DiscoveredDeviceViewModel_Communicating;

				case DiscoveredDeviceStatus.CommunicationError:
					return Resources.CameraStatus_CommunicationError;

				case DiscoveredDeviceStatus.ModelNotSupported:
					return Resources.CameraStatus_ModelNotSupported;

				case DiscoveredDeviceStatus.ObsoleteFirmware:
					return Resources.CameraStatus_ObsoleteFirmware;

				case DiscoveredDeviceStatus.IncompatibleDevice:
					return Resources.CameraStatus_IncompatibleDevice;

				case DiscoveredDeviceStatus.FaultyDevice:
					return Resources.CameraStatus_FaultyDevice;

				case DiscoveredDeviceStatus.TiltOrientationNotSet:
					return Resources.DeviceStatus_SetTiltOrientation;

				case DiscoveredDeviceStatus.UnsupportedOnvifDevice:
					return Resources.UnsupportedOnvifDevice;

				case DiscoveredDeviceStatus.UnsupportedCompanionLine:
					return Resources.UnsupportedDevice;

				case DiscoveredDeviceStatus.UnsupportedVideoCodec:
					return Resources.CameraStatus_UnsupportedVideoCodec;

				case DiscoveredDeviceStatus.UnsupportedAudioCodec:
					return Resources.CameraStatus_UnsupportedAudioCodec;

				case DiscoveredDeviceStatus.HttpsCertificateAuthorityExpired:
					return Resources.Device_HttpsCertificateAuthorityExpired;

				case DiscoveredDeviceStatus.HttpsCertificateNameMismatch:
					return Resources.Device_HttpsCertificateNameMismatch;

				case DiscoveredDeviceStatus.HttpsCertificateNotTrusted:
					return Resources.Device_HttpsCertificateNotTrusted;
				
				// Encrypted and unencrypted invalid-credential states use different prompts, which
				// keeps the unencrypted case visibly distinct to the user.
				case DiscoveredDeviceStatus.InvalidCredentialsEncrypted:
				
					return Resources.DeviceStatus_EnterPassword;
				
				case DiscoveredDeviceStatus.InvalidCredentialsUnencrypted:
					return Resources.DeviceStatus_EnterPasswordUnencrypted;
				
				// A device that needs root credentials set gets the set-password prompt, not the
				// enter-password one.
				case DiscoveredDeviceStatus.SetRootCredentials:
					return Resources.DeviceStatus_Set_Password;

				default:
					// Any unlisted enum value, including one added later without a case here,
					// shows nothing.
					return string.Empty;
			}
		}
	}
}
