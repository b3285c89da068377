using System;
using System.Drawing;
using System.Windows;
using System.Xml.Serialization;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Properties;
using CA.Core.Text.FormattingTools;

using WindowsClientApi.Services.RuleHandling.Triggers;
 
using Client.Common;
using Client.Common.Cameras.Data;
using Client.Common.Cache.Cameras;

namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
  public class CrossLineTriggerModel : TriggerModel, ICameraTrigger
  {
    private readonly ICameraCacheService cameraCacheService;

    public CrossLineTriggerModel(ServerId serverId)
      : this(null, null, serverId)
    {
      // The chained constructor already sets the same five-second hysteresis, so both paths agree.
      Hysteresis = TimeSpan.FromSeconds(5);
    }

    public CrossLineTriggerModel(int? id, int? version, ServerId serverId)
      : base(id, version, serverId, TriggerType.Counter)
    {
      cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
      // New and loaded triggers both start with a five-second hysteresis until a caller sets
      // another value.
      Hysteresis = TimeSpan.FromSeconds(5);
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

    /// <summary>
    /// The device belonging to the camera that the trigger is based on.
    /// Some triggers are defined on device level. To make it possible to
    /// remove a device while keeping the rule to be able to restore it
    /// later, the camera and the device of the trigger are stored
    /// separately.
    /// </summary>
    public int? Device { get; set; }

    /// <summary>
    /// A delay between trigger events.
    /// </summary>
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

    public override string Description
    {
      get
      {
        // A trigger whose camera is unset or no longer cached still produces a description.
        var cameraId = new CameraId(Camera, ServerId);
        CameraModel camera = cameraCacheService.FindCamera(cameraId);

        if (camera == null)
        {
          // When the camera is not in the cache, the fallback text is shown and a warning is
          // logged instead of failing.
          Log.Warn("Displaying incomplete data");
          return Resources.CrossLineTrigger_Description_Missing;
        }

        var cameraName = camera.Name;
        return CA.Core.Text.FormattingTools.StringFormat.CurrentCulture(Resources.CrossLineTrigger_Description, cameraName);
      }
    }

    public override object Clone()
    {
      // Clone keeps the id and version so the result stands for the same stored trigger.
      return new CrossLineTriggerModel(Id, Version, ServerId)
      {
        Camera = Camera,
        Device = Device,
        Hysteresis = Hysteresis
      };
    }

    public override object Copy()
    {
      // Copy drops the id and version, so the result is treated as a new trigger.
      return new CrossLineTriggerModel(null, null, ServerId)
      {
        Camera = Camera,
        Device = Device,
        Hysteresis = Hysteresis
      };
    }
  }
}
