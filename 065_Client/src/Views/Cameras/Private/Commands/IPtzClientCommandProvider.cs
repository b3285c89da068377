/*
 * Factory that builds one IPtzClientCommand per PTZ operation, each bound to a camera identified
 * by an IdDto. Creating an operation is separate from running it, which happens later through
 * ExecuteAsync. The factory methods take the same arguments as the IPtzCommandService operations,
 * except that the camera is given as an id rather than a model.
 */
namespace Client.Views.Cameras.Private.Commands
{
    using System;
    using System.Windows;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Ptz;

    public interface IPtzClientCommandProvider
    {
        IPtzClientCommand CreateAutoFocusCommand(IdDto cameraIdDto, OnOff onOff);

        IPtzClientCommand CreateCenterCommand(IdDto cameraIdDto, Point point, uint imageWidth, uint imageHeight);
        
        IPtzClientCommand CreateContinuousFocusCommand(IdDto cameraIdDto, int speed);

        IPtzClientCommand CreateContinuousPanAndTiltCommand(IdDto cameraIdDto, int panSpeed, int tiltSpeed);

        IPtzClientCommand CreateContinuousTraverseCommand(IdDto cameraIdDto, int traverseSpeed);

        IPtzClientCommand CreateContinuousZoomCommand(IdDto cameraIdDto, int speed);
        
        IPtzClientCommand CreateFocusCommand(IdDto cameraIdDto, int steps);
        
		/// <summary>
		/// includeAuditLog defaults to true, as in the preset methods of the service and the
		/// controller.
		/// </summary>
		IPtzClientCommand CreateGoToPresetCommand(IdDto cameraIdDto, String presetName, String presetToken, Boolean includeAuditLog = true);
        
        IPtzClientCommand CreateMoveCommand(IdDto cameraIdDto, Direction direction);

		IPtzClientCommand CreateRefreshPresetsCommand(IdDto cameraIdDto);

        IPtzClientCommand CreateZoomCommand(IdDto cameraIdDto, int steps);

		/// <summary>
		/// Takes the same center point, zoom factor and image size as ZoomToArea on the service.
		/// </summary>
		IPtzClientCommand CreateZoomToAreaCommand(IdDto cameraIdDto, Point centerPoint, UInt32 zoomFactor, UInt32 imageWidth, UInt32 imageHeight);
    }
}
