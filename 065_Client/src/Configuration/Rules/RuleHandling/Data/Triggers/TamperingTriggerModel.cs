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
  public class TamperingTriggerModel : TriggerModel, ICameraTrigger
  {
    private readonly ICameraCacheService cameraCacheService;

   public TamperingTriggerModel(ServerId serverId)
      : this(null, null, serverId)
    {
    }

    public TamperingTriggerModel(int? id, int? version, ServerId serverId)
      : base(id, version, serverId, TriggerType.Tampering)
    {
      cameraCacheService = ServiceLocator.Get<ICameraCacheService>();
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
    /// The device belonging to the camera that the tampering is based on.
    /// Some triggers are defined on device level. To make it possible to
    /// remove a device while keeping the rule to be able to restore it
    /// later, the camera and the device of the tampering are stored
    /// separately.
    /// </summary>
    public int? Device { get; set; }

    public override string Description
    {
      get
      {
        var cameraId = new CameraId(Camera, ServerId);
        // A trigger whose camera is unset or no longer cached still produces a description.
        CameraModel camera = cameraCacheService.FindCamera(cameraId);

        if (camera == null)
        {
          // When the camera is not in the cache, the fallback text is shown and a warning is
          // logged instead of failing.
          Log.Warn("Displaying incomplete data");
          return Resources.TamperingTrigger_Description_Missing;
        }

        var cameraName = camera.Name;
        return CA.Core.Text.FormattingTools.StringFormat.CurrentCulture(Resources.TamperingTrigger_Description, cameraName);
      }
    }

    public override object Clone()
    {
      // Clone keeps the id but passes no version to the constructor, so the clone's version comes
      // only from what the base type does with a null version.
      return new TamperingTriggerModel(ServerId)
      {
        Id = Id,
        Camera = Camera,
        Device = Device
      };
    }

    public override object Copy()
    {
      // Copy keeps neither id nor version, so the result is treated as a new trigger.
      return new TamperingTriggerModel(ServerId)
      {
        Camera = Camera,
        Device = Device
      };
    }
  }
}
