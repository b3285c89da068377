/*
 * Builds, from a camera model and a relative scenario URI, the fixed set of values needed to reach
 * the camera's motion settings over the web; the constructor checks both inputs before storing
 * anything.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cameras.Data;
using Client.Management.Common.Devices;
using JetBrains.Annotations;

namespace Client.Configuration.Rules
{
	public sealed class MotionSettingsWebParameters
	{
		public MotionSettingsWebParameters([NotNull]CameraModel cameraModel, Uri relativeScenarioUri)
		{
			if (relativeScenarioUri.IsAbsoluteUri)
			{
				throw new ArgumentException("ScenarioUri must be relative", "relativeScenarioUri");
			}

			var webAddress = cameraModel.Device.GetWebAddress();
			// A null or whitespace web address fails here, so BaseWebUri is always built from a
			// non-empty string.
			if (string.IsNullOrWhiteSpace(webAddress))
			{
				throw new ArgumentException(string.Format("Camera #{0} ({1}) does not contain web address to camera.", cameraModel.Id, cameraModel.Name), "cameraModel");
			}
			this.RelativeScenarioUri = relativeScenarioUri;
			this.ServerId = cameraModel.ServerId;
			this.WebDeviceId = cameraModel.Device.Id;
			this.BaseWebUri = new Uri(webAddress);
			CameraName = cameraModel.Name;
		}

		public Uri RelativeScenarioUri { get; }
		public ServerId ServerId { get; }
		public int? WebDeviceId { get; }
		public Uri BaseWebUri { get; }
		public string CameraName { get;}
	}
}
