/*
 * Models a rule trigger that fires when an object is in an area of one camera, storing its camera
 * and hysteresis through the base class's Get/Set and building a display text from the camera
 * cache. Clone and Copy duplicate the settings, differing only in whether identity is kept.
 */
using System;
using System.Globalization;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers;

public class ObjectInAreaTriggerModel : TriggerModel, ICameraTrigger, IHysteresisTriggerModel
{
	private readonly ICameraCacheService cameraCacheService;

	public ObjectInAreaTriggerModel(int? id, int? version, ServerId serverId)
		: base(id, version, serverId, TriggerType.ObjectInAreaTrigger)
	{
		// The cache service is fetched once from the service locator, so it must be registered
		// before any instance is built.
		cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
		// Defaults to 10 seconds, assigned through the property so the base Set stores it.
		Hysteresis = TimeSpan.FromSeconds(10.0);
	}

	public int? Camera
	{
		get
		{
			return Get<int?>();
		}
		set
		{
			Set(value);
		}
	}

	public TimeSpan Hysteresis
	{
		get
		{
			return Get<TimeSpan>();
		}
		set
		{
			Set(value);
		}
	}

	/// <summary>
	/// Unlike Camera and Hysteresis, Device is a plain field that bypasses the base Get/Set.
	/// </summary>
	public int? Device { get; set; }

	public override string Description
	{
		get
		{
			CameraId cameraId = new CameraId(Camera, base.ServerId);
			Common.Cameras.Data.CameraModel cameraModel = cameraCacheService.FindCamera(cameraId);
			// When the camera isn't cached, a warning is logged and a fallback text is returned
			// instead of the name.
			if (cameraModel == null)
			{
				Log.Warn("Displaying incomplete data");
				return Resources.ObjectInAreaTrigger_Description_MissingInformation;
			}
			string name = cameraModel.Name;
			return string.Format(CultureInfo.InvariantCulture, Resources.ObjectInAreaDetection_Description, name);
		}
	}

	public override object Clone()
	{
		return new ObjectInAreaTriggerModel(base.Id, base.Version, base.ServerId)
		{
			Camera = Camera,
			Device = Device,
			Hysteresis = Hysteresis
		};
	}

	public override object Copy()
	{
		// Passes null Id and Version, unlike Clone, so only the server and settings carry over.
		return new ObjectInAreaTriggerModel(null, null, base.ServerId)
		{
			Camera = Camera,
			Device = Device,
			Hysteresis = Hysteresis
		};
	}
}
