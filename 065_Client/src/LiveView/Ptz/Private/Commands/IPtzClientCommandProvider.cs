namespace Client.LiveView.Ptz.Private.Commands
{
    using System.Windows;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Ptz;

    /// <summary>
    /// What callers use of <see cref="PtzClientCommandProvider"/>.
    /// </summary>
    public interface IPtzClientCommandProvider
    {
        IPtzClientCommand CreateAutoFocusCommand(IdDto cameraIdDto, OnOff onOff);

        IPtzClientCommand CreateCenterCommand(IdDto cameraIdDto, Point point, uint imageWidth, uint imageHeight);

        IPtzClientCommand CreateContinuousFocusCommand(IdDto cameraIdDto, int speed);

        IPtzClientCommand CreateContinuousPanAndTiltCommand(IdDto cameraIdDto, int panSpeed, int tiltSpeed);

        IPtzClientCommand CreateContinuousTraverseCommand(IdDto cameraIdDto, int traverseSpeed);

        IPtzClientCommand CreateContinuousZoomCommand(IdDto cameraIdDto, int speed);

        IPtzClientCommand CreateFocusCommand(IdDto cameraIdDto, int steps);

        IPtzClientCommand CreateGoToPresetCommand(IdDto cameraIdDto, string presetName, string presetToken, bool includeAuditLog = true);

        IPtzClientCommand CreateMoveCommand(IdDto cameraIdDto, Direction direction);

        IPtzClientCommand CreateRefreshPresetsCommand(IdDto cameraIdDto);

        IPtzClientCommand CreateZoomCommand(IdDto cameraIdDto, int steps);

        IPtzClientCommand CreateZoomToAreaCommand(IdDto cameraIdDto, Point centerPoint, uint zoomFactor, uint imageWidth, uint imageHeight);
    }
}
