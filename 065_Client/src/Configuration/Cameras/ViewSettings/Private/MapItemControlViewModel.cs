/*
 * Wraps one MapLayoutItem for the map canvas. It exposes the item's stored position as a Point
 * that reads and writes the item directly. It also builds a tooltip from the camera or frame name,
 * adding the server name when several servers exist. Two comparison methods tell whether two items
 * show the same camera or the same aux device, matching both id and server id.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cameras.Data;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.Management.Common.Devices;
using Client.Properties;
using System;
using System.Globalization;
using System.Windows;

namespace Client.Configuration.Cameras.ViewSettings.Private
{
  public class MapItemControlViewModel : MapItemControlViewModelBase
  {
    private readonly MapLayoutItem mapLayoutItem;
    private readonly IServerInformationService serverInformationService;

    public MapLayoutItem MapLayoutItem => this.mapLayoutItem;

    public MapItemControlViewModel(MapLayoutItem mapLayoutItem, IServerInformationService serverInformationService)
    {
      this.mapLayoutItem = mapLayoutItem;
      this.serverInformationService = serverInformationService;
      this.HorizontalAlignment = HorizontalAlignment.Center;
      this.VerticalAlignment = VerticalAlignment.Bottom;
    }

    public Point CanvasPosition
    {
      // Reads and writes go straight to the wrapped MapLayoutItem, so a position set by a drag
      // changes the layout item itself.
      get => new Point(this.MapLayoutItem.PosX, MapLayoutItem.PosY);
      set
      {
        this.MapLayoutItem.PosX = value.X;
        this.MapLayoutItem.PosY = value.Y;
      }
    }

    /// <summary>
    /// Recomputed on every read, so it follows the current camera and server names.
    /// </summary>
    public string Tooltip => GetToolTip();

    public bool HasSameCameraId(MapItemControlViewModel otherMapItem)
    {
      // Only camera frames with a camera on both sides can match; any other frame type or a
      // missing camera gives false.
      if (!(this.MapLayoutItem.ViewFrame is CameraViewFrame viewFrame1) || viewFrame1.Camera == null || !(otherMapItem.MapLayoutItem.ViewFrame is CameraViewFrame viewFrame2) || viewFrame2.Camera == null)
        return false;
      CameraModel camera1 = viewFrame1.Camera;
      CameraModel camera2 = viewFrame2.Camera;
      int? id1 = camera1.Id;
      int? id2 = camera2.Id;
      // Nullable ids are equal only when they hold the same value or are both null; null and 0
      // differ because HasValue differs. Equal ids on different servers still count as different
      // cameras.
      if (id1.GetValueOrDefault() != id2.GetValueOrDefault() || id1.HasValue != id2.HasValue)
        return false;
      return camera1.ServerId == camera2.ServerId;
    }

    public bool HasSameDeviceId(MapItemControlViewModel otherMapItem)
    {
      DeviceModel device1;
      // The same rules as the camera check, applied to aux device frames.
      if (!(this.MapLayoutItem.ViewFrame is AuxDeviceViewFrame viewFrame1) || (device1 = viewFrame1.Device) == null)
        return false;
      DeviceModel device2;
      if (!(otherMapItem.MapLayoutItem.ViewFrame is AuxDeviceViewFrame viewFrame2) || (device2 = viewFrame2.Device) == null)
        return false;
      int? id1 = device1.Id;
      int? id2 = device2.Id;
      if (id1.GetValueOrDefault() != id2.GetValueOrDefault() || id1.HasValue != id2.HasValue)
        return false;
      return device1.ServerId == device2.ServerId;
    }

    private string GetToolTip()
    {
      string name = this.GetName();
      string serverName = this.GetServerName();
      // The server name is added only when more than one server exists and the camera's server was
      // found; otherwise the tooltip is the bare name.
      return this.serverInformationService.HasMoreThanOneServer && !string.IsNullOrEmpty(serverName) ? string.Format(CultureInfo.InvariantCulture, Resources.ViewFrameControl_CameraAtServer, name, serverName) : name;
    }

    private string GetName()
    {
      if (!(this.MapLayoutItem.ViewFrame is CameraViewFrame viewFrame))
        return this.MapLayoutItem.ViewFrame.Name;
      // A missing, unnamed or removed camera shows the not-found text; frames that are not camera
      // frames use their own name.
      return viewFrame.Camera == null || string.IsNullOrEmpty(viewFrame.Camera.Name) || viewFrame.Camera.IsRemoved ? Resources.Views_CameraNotFound : viewFrame.Camera.Name;
    }

    private string GetServerName()
    {
      if (!(this.MapLayoutItem.ViewFrame is CameraViewFrame viewFrame) || viewFrame.Camera == null)
        return string.Empty;
      ServerInformation serverInformation = this.serverInformationService.TryGetServerInformation(viewFrame.Camera.ServerId);
      // An unknown server id gives an empty name, so the tooltip falls back to the plain name.
      return serverInformation == null ? string.Empty : serverInformation.Name;
    }
  }
}
