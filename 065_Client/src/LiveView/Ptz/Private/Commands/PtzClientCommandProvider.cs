/*
 * Builds the PTZ command objects that the controller queues, with one factory method per camera
 * operation. Each method passes the shared facade, the camera id and its arguments to a new
 * command instance and does nothing else. The work happens only when the controller later calls
 * ExecuteAsync on that instance. The controller merges queued commands by concrete type, so the
 * command class each method returns decides which requests can replace one another.
 */
using System.Windows;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Ptz;

namespace Client.LiveView.Ptz.Private.Commands
{
  public class PtzClientCommandProvider : IPtzClientCommandProvider
  {
    /// <summary>
    /// Facade handed to every command; the provider keeps no other state, so one instance can serve
    /// any number of cameras.
    /// </summary>
    private readonly IPtzFacade ptzFacade;

    public PtzClientCommandProvider(IPtzFacade ptzFacade)
    {
      this.ptzFacade = ptzFacade;
    }

    public IPtzClientCommand CreateAutoFocusCommand(IdDto cameraIdDto, OnOff onOff)
    {
      return new PtzClientAutofocusCommand(this.ptzFacade, cameraIdDto, onOff);
    }

    /// <summary>
    /// Point and image size are stored as given; the center command converts them to integer pixels
    /// only when it runs.
    /// </summary>
    public IPtzClientCommand CreateCenterCommand(IdDto cameraIdDto, Point point, uint imageWidth, uint imageHeight)
    {
      return new PtzClientCenterCommand(this.ptzFacade, cameraIdDto, point, imageWidth, imageHeight);
    }

    public IPtzClientCommand CreateContinuousFocusCommand(IdDto cameraIdDto, int speed)
    {
      return new PtzClientContinuousFocusCommand(this.ptzFacade, cameraIdDto, speed);
    }

    public IPtzClientCommand CreateContinuousPanAndTiltCommand(IdDto cameraIdDto, int panSpeed, int tiltSpeed)
    {
      return new PtzClientContinuousPanAndTiltCommand(this.ptzFacade, cameraIdDto, panSpeed, tiltSpeed);
    }

    public IPtzClientCommand CreateContinuousTraverseCommand(IdDto cameraIdDto, int traverseSpeed)
    {
      return new PtzClientContinuousTraverseCommand(this.ptzFacade, cameraIdDto, traverseSpeed);
    }

    public IPtzClientCommand CreateContinuousZoomCommand(IdDto cameraIdDto, int speed)
    {
      return new PtzClientContinuousZoomCommand(this.ptzFacade, cameraIdDto, speed);
    }

    public IPtzClientCommand CreateFocusCommand(IdDto cameraIdDto, int steps)
    {
      return new PtzClientFocusCommand(this.ptzFacade, cameraIdDto, steps);
    }

    /// <summary>
    /// includeAuditLog defaults to true and is only forwarded; presetName and presetToken are
    /// passed through unchanged.
    /// </summary>
    public IPtzClientCommand CreateGoToPresetCommand(IdDto cameraIdDto, string presetName, string presetToken, bool includeAuditLog = true)
    {
      return new PtzClientGotoPresetCommand(this.ptzFacade, cameraIdDto, presetName, presetToken, includeAuditLog);
    }

    public IPtzClientCommand CreateMoveCommand(IdDto cameraIdDto, Direction direction)
    {
      return new PtzClientMoveCommand(this.ptzFacade, cameraIdDto, direction);
    }

    public IPtzClientCommand CreateRefreshPresetsCommand(IdDto cameraIdDto)
    {
      return new PtzClientRefreshPresetsCommand(this.ptzFacade, cameraIdDto);
    }

    public IPtzClientCommand CreateZoomCommand(IdDto cameraIdDto, int steps)
    {
      return new PtzClientZoomCommand(this.ptzFacade, cameraIdDto, steps);
    }

    public IPtzClientCommand CreateZoomToAreaCommand(IdDto cameraIdDto, Point centerPoint, uint zoomFactor, uint imageWidth, uint imageHeight)
    {
      return new PtzClientZoomToAreaCommand(this.ptzFacade, cameraIdDto, centerPoint, zoomFactor, imageWidth, imageHeight);
    }
  }
}
