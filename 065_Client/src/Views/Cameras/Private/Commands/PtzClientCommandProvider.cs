/*
 * Turns PTZ requests into command objects that all share one facade. Each method builds a new
 * command that holds the injected facade, the camera id and the request arguments. Nothing is sent
 * until the caller runs the command it gets back. The provider keeps no state besides the facade,
 * so each call yields a fresh command that does not depend on any other.
 */
using System.Windows;

namespace Client.Views.Cameras.Private.Commands
{
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Ptz;

    public class PtzClientCommandProvider : IPtzClientCommandProvider
    {
        /// <summary>
        /// The same facade instance is handed to every command this provider creates, and each
        /// command calls it only when it is executed.
        /// </summary>
        private readonly IPtzFacade ptzFacade;

        public PtzClientCommandProvider(IPtzFacade ptzFacade)
        {
            this.ptzFacade = ptzFacade;
        }

        public IPtzClientCommand CreateAutoFocusCommand(IdDto cameraIdDto, OnOff onOff)
        {
            return new PtzClientAutofocusCommand(ptzFacade, cameraIdDto, onOff);
        }

        /// <summary>
        /// The point and image size pass through unchanged. The command itself turns them into
        /// integer pixel values when it runs.
        /// </summary>
        public IPtzClientCommand CreateCenterCommand(IdDto cameraIdDto, System.Windows.Point point, uint imageWidth, uint imageHeight)
        {
            return new PtzClientCenterCommand(ptzFacade, cameraIdDto, point, imageWidth, imageHeight);
        }

        public IPtzClientCommand CreateContinuousFocusCommand(IdDto cameraIdDto, int speed)
        {
            return new PtzClientContinuousFocusCommand(ptzFacade, cameraIdDto, speed);
        }

        public IPtzClientCommand CreateContinuousPanAndTiltCommand(IdDto cameraIdDto, int panSpeed, int tiltSpeed)
        {
            return new PtzClientContinuousPanAndTiltCommand(ptzFacade, cameraIdDto, panSpeed, tiltSpeed);
        }

        public IPtzClientCommand CreateContinuousTraverseCommand(IdDto cameraIdDto, int traverseSpeed)
        {
            return new PtzClientContinuousTraverseCommand(ptzFacade, cameraIdDto, traverseSpeed);
        }

        public IPtzClientCommand CreateContinuousZoomCommand(IdDto cameraIdDto, int speed)
        {
            return new PtzClientContinuousZoomCommand(ptzFacade, cameraIdDto, speed);
        }

        public IPtzClientCommand CreateFocusCommand(IdDto cameraIdDto, int steps)
        {
            return new PtzClientFocusCommand(ptzFacade, cameraIdDto, steps);
        }

        /// <summary>
        /// includeAuditLog defaults to true and is forwarded unchanged to the command.
        /// </summary>
        public IPtzClientCommand CreateGoToPresetCommand(IdDto cameraIdDto, string presetName, string presetToken, bool includeAuditLog = true)
        {
            return new PtzClientGotoPresetCommand(ptzFacade, cameraIdDto, presetName, presetToken, includeAuditLog);
        }

        public IPtzClientCommand CreateMoveCommand(IdDto cameraIdDto, Direction direction)
        {
            return new PtzClientMoveCommand(ptzFacade, cameraIdDto, direction);
        }

        public IPtzClientCommand CreateRefreshPresetsCommand(IdDto cameraIdDto)
        {
            return new PtzClientRefreshPresetsCommand(ptzFacade, cameraIdDto);
        }

        public IPtzClientCommand CreateZoomCommand(IdDto cameraIdDto, int steps)
        {
            return new PtzClientZoomCommand(ptzFacade, cameraIdDto, steps);
        }

        /// <summary>
        /// The center point, zoomFactor and image dimensions pass through unchecked. The command is
        /// only built here and is not run.
        /// </summary>
        public IPtzClientCommand CreateZoomToAreaCommand(IdDto cameraIdDto, System.Windows.Point centerPoint, uint zoomFactor, uint imageWidth, uint imageHeight)
        {
            return new PtzClientZoomToAreaCommand(ptzFacade, cameraIdDto, centerPoint, zoomFactor, imageWidth, imageHeight);
        }
    }
}
