/*
 * A PTZ command that moves a camera in one direction through the PTZ facade; ToString names the
 * direction and camera.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Ptz;

namespace Client.Views.Cameras.Private.Commands
{
	public class PtzClientMoveCommand : PtzClientCommand
	{
		private readonly IPtzFacade ptzFacade;
		private readonly IdDto cameraIdDto;
		private readonly Direction direction;

		public PtzClientMoveCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, Direction direction)
		{
			this.ptzFacade = ptzFacade;
			this.cameraIdDto = cameraIdDto;
			this.direction = direction;
		}

		public override string ToString()
		{
			return String.Format(CultureInfo.InvariantCulture, "Move {0}, cameraId={1}", direction, cameraIdDto.Id);
		}

        /// <summary>
        /// The direction is forwarded unchanged, and the call uses CancellationToken.None, so it
        /// cannot be cancelled.
        /// </summary>
        protected override async Task ExecutePtzTaskAsync()
        {
            await ptzFacade.MoveAsync(cameraIdDto, direction, CancellationToken.None);
        }
	}
}
