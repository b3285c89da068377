namespace Client.Configuration.Cameras.ImageConfiguration.Data.Private
{
	using System;
	using System.Globalization;
	using System.Windows;

	using Telvonex.Core.Logging;
	using Telvonex.UI.Mvvm;
	using Telvonex.UI.Telemetry;
	using Telvonex.UI.UIDispatcher;

	using Client.Common.Telemetering;
	using Client.Properties;

	using WindowsClientApi.Video.Cameras;
	using WindowsClientApi.Video.Recording;
	using WindowsClientApi.Video.CameraInstallation;
	using WindowsClientApi.Video.Cameras.DewarpOverride;
	using TiltOrientationType = WindowsClientApi.Video.Cameras.TiltOrientationType;

	/// <summary>
	///   Service that manipulate and validate camera override parameters.
	/// </summary>
	internal class DewarpOverrideParametersService : IDewarpOverrideParametersService
	{
		private readonly IDispatcherService dispatcherService;
		private readonly IViewService viewService;

		/// <summary>
		/// These defaults apply to both optical center coordinates, and only when both fields are
		/// left empty.
		/// </summary>
		private const double DefaultOpticalCenterX = 1292;
		private const double DefaultOpticalCenterY = 954;

		/// <summary>
		///   Create a new instance of a DewarpOverrideParametersService.
		/// </summary>
		/// <param name="dispatcherService">IDispatcherService to be used.</param>
		/// <param name="viewService">IViewService to be used.</param>
		public DewarpOverrideParametersService(IDispatcherService dispatcherService, IViewService viewService)
		{
			this.dispatcherService = dispatcherService;
			this.viewService = viewService;
		}

		/// <summary>
		///   Returns true and shows an error if any of the required parameters is missing.
		/// </summary>
		public bool IsMissingParameter(string radialDistortionX, string radialDistortionY, string radialDistortionZ, string tiltOrientation)
		{
			// Whitespace-only input counts as present here; the parsing in ParseIfValidParameters
			// rejects it afterwards.
			if (string.IsNullOrEmpty(radialDistortionX) ||
			    string.IsNullOrEmpty(radialDistortionY) ||
			    string.IsNullOrEmpty(radialDistortionZ) ||
			    string.IsNullOrEmpty(tiltOrientation))
			{
				DisplayErrorBox(Resources.ImageSettingsControlViewModel_MissingOrNotSpecifiedParameters, Common.Telemetering.UserInteractionTelemetryResources.MissingLensParameters);
				return true;
			}

			return false;
		}

		/// <summary>
		///   Returns ConfigurationParameter with user-set-values to be used as camera override parameters.
		/// </summary>
		public DewarpOverrideDto ParseIfValidParameters(Common.Cameras.Data.CameraModel camera, string radialDistortionX, string radialDistortionY, string radialDistortionZ, string tiltOrientation, string opticalCenterX, string opticalCenterY)
		{
			// A missing id logs a warning and returns null without showing the user an error.
			if (!camera.Id.HasValue)
			{
				Log.Warn("Camera id not found");
				return null;
			}

			// tiltOrientation must not be null here, because ToLower on null throws.
			TiltOrientationType? orientationEnum = GetTiltOrientationEnum(tiltOrientation);

			// With the invariant culture, a dot is the decimal separator and a comma is a
			// thousands separator, so "0.5" parses but "0,5" is not read as one half. Exponents
			// such as "1e-3" are rejected.
			if (!double.TryParse(radialDistortionX, NumberStyles.Number, CultureInfo.InvariantCulture, out double parsedRadialDistortionX)
			    || !double.TryParse(radialDistortionY, NumberStyles.Number, CultureInfo.InvariantCulture, out double parsedRadialDistortionY)
			    || !double.TryParse(radialDistortionZ, NumberStyles.Number, CultureInfo.InvariantCulture, out double parsedRadialDistortionZ)
			    || orientationEnum == null)
			{
				DisplayErrorBox(Resources.ImageSettingsControlViewModel_InvalidParameterFormat, Common.Telemetering.UserInteractionTelemetryResources.InvalidLensParameterFormat);
				return null;
			}

			// When both fields are empty the defaults are used. If one is empty and the other
			// filled, the parse below fails and the format error is shown.
			if (string.IsNullOrEmpty(opticalCenterX) && string.IsNullOrEmpty(opticalCenterY))
			{
				return new DewarpOverrideDto(orientationEnum.Value, camera.Id.Value, (Guid)camera.ServerId, parsedRadialDistortionX, parsedRadialDistortionY, parsedRadialDistortionZ, DefaultOpticalCenterX, DefaultOpticalCenterY);
			}

			if (double.TryParse(opticalCenterX, NumberStyles.Number, CultureInfo.InvariantCulture, out double parsedOpticalCenterX) && double.TryParse(opticalCenterY, NumberStyles.Number, CultureInfo.InvariantCulture, out double parsedOpticalCenterY))
			{
				return new DewarpOverrideDto(orientationEnum.Value, camera.Id.Value, (Guid)camera.ServerId, parsedRadialDistortionX, parsedRadialDistortionY, parsedRadialDistortionZ, parsedOpticalCenterX, parsedOpticalCenterY);
			}

			DisplayErrorBox(Resources.ImageSettingsControlViewModel_InvalidParameterFormat, Common.Telemetering.UserInteractionTelemetryResources.InvalidLensParameterFormat);

			return null;
		}

		/// <summary>
		///   Returns the tilt orientation matching the given text, or null if none matches.
		/// </summary>
		public TiltOrientationType? GetTiltOrientationEnum(string tiltOrientation)
		{
			// Matching ignores case, so "Wall" and "WALL" both map to Wall. Any other
			// text, including an empty string, gives null.
			switch (tiltOrientation.ToLower(CultureInfo.InvariantCulture))
			{
				case "ceiling":
					return TiltOrientationType.Ceiling;
				case "desk":
					return TiltOrientationType.Desk;
				case "wall":
					return TiltOrientationType.Wall;
				default:
					return null;
			}
		}

		/// <summary>
		/// This function ensures that we display a popup when there are no values
		/// </summary>
		/// <param name="message">Message to tell the user about</param>
		/// <param name="telemetryName">Telemetry item name</param>
		private void DisplayErrorBox(string message, string telemetryName)
		{
			// The message box is owned by the main window, which WPF lets only the UI thread
			// touch, so it is shown through the dispatcher.
			dispatcherService.DispatchOnUIThread(() =>
			{
				viewService.ShowMessageBoxWithTelemetry(Application.Current.MainWindow, message, Resources.CameraManagement_ImageConfiguration_Title, MessageBoxButton.OK, MessageBoxImage.Error, telemetryName);
			});
		}
	}
}
