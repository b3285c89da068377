/*
 * Supports camera streaming in three ways: it chooses the video transform for a stream session
 * (dewarp, stitching or none), maps a quality level onto the requested quality enum, and checks
 * whether a camera can be streamed. The checks return a localized message, or an empty string when
 * no problem is found. VerifyAccessCamera runs its checks in a fixed order and ends by calling
 * VerifyNetworkStatus. IsValidNetworkStatus tests the same five network statuses as a boolean. All
 * members are static and share no state.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaEngine.Dewarp;
using Telvonex.MediaEngine.Dewarp.Data;
using Telvonex.MediaEngine.Stitching;
using Telvonex.MediaEngine.Streaming;
using Client.Common.Cameras.Data;
using WindowsClientApi.Streaming.MediaStreaming;


namespace Client.Views.Cameras.Private.Streaming {
	internal static class StreamServiceHelper {
		
		#region Public

		/// <summary>
		/// Dewarp is tested before stitching, so a session with both flags set gets a dewarp
		/// configuration only.
		/// </summary>
		public static VideoTransformConfiguration GetVideoTransformConfiguration(StreamSession session) {
			if (session.UseDewarp) {
				// Ceiling mount is the starting value, so any orientation the switch does not list
				// keeps it.
				var tiltOrientation = TiltOrientation.CeilingMounted;
				switch (session.Camera.Capabilities.TiltOrientation) {
					case WindowsClientApi.Video.Cameras.TiltOrientationType.Wall:
						tiltOrientation = TiltOrientation.WallMounted;
						break;
					case WindowsClientApi.Video.Cameras.TiltOrientationType.TableTop:
						tiltOrientation = TiltOrientation.TableTop;
						break;
					case WindowsClientApi.Video.Cameras.TiltOrientationType.Default:
						tiltOrientation = TiltOrientation.CeilingMounted;
						break;
				}

				LensParameters lensParameters = session.Camera.Capabilities.LensParameters;
				// The cast truncates OpticalCenterY before doubling it; for example, 540.7 becomes
				// 540, giving a factor of 1080, and each of the three radial distortion values
				// below is divided by that factor.
				var normalizationFactor = (int)lensParameters.OpticalCenterY*2;
				var is360Lens = new System.Windows.Media.Media3D.Vector3D(lensParameters.RadialDistortionX, lensParameters.RadialDistortionY,
					lensParameters.RadialDistortionZ) / normalizationFactor;

				var dewarpConfiguration = new DewarpConfiguration(tiltOrientation, is360Lens, true, null);
				return new VideoTransformConfiguration(dewarpConfiguration);
			}
			if (session.UseStitching) {
				// The camera's raw transform table is handed to the stitcher unchanged.
				var stitchingConfiguration = new StitcherConfiguration(session.Camera.Capabilities.TransformTable.RawTransformTable);
				return new VideoTransformConfiguration(stitchingConfiguration);
			}
			// Reached only when neither dewarp nor stitching is requested.
			return VideoTransformConfiguration.NoVideoTransform;
		}

		/// <summary>
		/// Maps each quality level to the member with the same name; any other value, such as an
		/// undefined integer cast to the enum, throws the exception from Asserter.FailException.
		/// </summary>
		public static Client.Common.MediaStreaming.RequestedQualityLevel ConvertToRequestedQualityLevel(QualityLevel qualityLevel) {
			switch (qualityLevel) {
				case QualityLevel.High:
					return Client.Common.MediaStreaming.RequestedQualityLevel.High;
				case QualityLevel.Medium:
					return Client.Common.MediaStreaming.RequestedQualityLevel.Medium;
				case QualityLevel.Low:
					return Client.Common.MediaStreaming.RequestedQualityLevel.Low;
				case QualityLevel.HighestAvailable:
					return Client.Common.MediaStreaming.RequestedQualityLevel.HighestAvailable;
				case QualityLevel.External:
					return Client.Common.MediaStreaming.RequestedQualityLevel.External;
				default:
					throw Asserter.FailException();
			}
		}

		
		/// <summary>
		/// Returns an empty string when streaming may proceed, otherwise a localized message. The
		/// order matters: the missing-camera check comes first, and recording sessions skip the
		/// enabled, maintenance and network checks that follow.
		/// </summary>
		public static string VerifyAccessCamera(CameraModel camera, StreamSession session) {
			if (camera == null || camera.IsRemoved || camera.ServerId == Telvonex.ClientCommunication.Servers.ServerId.Empty) {
				// The null-conditional access is needed because camera itself may be null on this
				// path.
				Log.Info("Camera not found, unable to stream video: {0}-{1}", camera?.Name, camera?.Device.Address);
				return Client.Properties.Resources.Camera_Not_Found;
			}
			// When a recording model is present, the method returns early, so a disabled,
			// in-maintenance or unreachable camera still passes.
			if (session.RecordingModel != null) {
				return string.Empty;
			}
			if (!camera.IsEnabled) {
				Log.Info("Camera disabled, unable to stream video: {0}-{1}", camera.Name, camera.Device.Address);
				return Client.Properties.Resources.CameraVideoControl_Disabled;
			}
			if (camera.Device.MaintenanceStatus == WindowsClientApi.DeviceHandling.Devices.MaintenanceStatus.Maintenance) {
				Log.Info("Camera is in maintenance, unable to stream video: {0}-{1}", camera.Name, camera.Device.Address);
				return Client.Properties.Resources.CameraVideoControl_Maintenance;
			}
			// Only live sessions reach the network check.
			return VerifyNetworkStatus(camera);
		}

		/// <summary>
		/// The three authentication statuses share one message; any status not listed returns an
		/// empty string, meaning no network problem.
		/// </summary>
		public static string VerifyNetworkStatus(CameraModel camera) {
			switch (camera.Device.NetworkStatus) {
				case WindowsClientApi.DeviceHandling.Devices.NetworkStatus.InvalidPasswordProtection:
				case WindowsClientApi.DeviceHandling.Devices.NetworkStatus.OfflineAuthenticationFailed:
				case WindowsClientApi.DeviceHandling.Devices.NetworkStatus.AuthFailed:
					Log.Info("Authentication failed, unable to stream video: {0}-{1}", camera.Name, camera.Device.Address);
					return Client.Properties.Resources.CameraVideoControl_AuthenticationFailed;
				case WindowsClientApi.DeviceHandling.Devices.NetworkStatus.OfflineNoAccess:
					Log.Info("Cannot reach camera, unable to stream video: {0}-{1}", camera.Name, camera.Device.Address);
					return Client.Properties.Resources.CameraVideoControl_Disconnected;
				case WindowsClientApi.DeviceHandling.Devices.NetworkStatus.NoConnection:
					Log.Info("Cannot reach server, unable to stream video: {0}-{1}", camera.Name, camera.Device.Address);
					return Client.Properties.Resources.CameraVideoControl_MissingServer;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Returns false for exactly the five statuses that produce a message in
		/// VerifyNetworkStatus, but logs nothing; the two lists must be changed together to stay
		/// consistent.
		/// </summary>
		public static bool IsValidNetworkStatus(CameraModel camera) {
			var result = camera.Device.NetworkStatus;
			if (result == WindowsClientApi.DeviceHandling.Devices.NetworkStatus.OfflineAuthenticationFailed
				|| result == WindowsClientApi.DeviceHandling.Devices.NetworkStatus.OfflineNoAccess
				|| result == WindowsClientApi.DeviceHandling.Devices.NetworkStatus.NoConnection
				|| result == WindowsClientApi.DeviceHandling.Devices.NetworkStatus.InvalidPasswordProtection
				|| result == WindowsClientApi.DeviceHandling.Devices.NetworkStatus.AuthFailed) {
				return false;
			}
			return true;
		}

		#endregion
	}
}
