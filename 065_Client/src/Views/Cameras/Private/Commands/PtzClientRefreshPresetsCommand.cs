/*
 * A PTZ command that asks the PTZ facade for a camera's preset list; ToString names the camera.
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
	public class PtzClientRefreshPresetsCommand : PtzClientCommand
	{
		private readonly IPtzFacade ptzFacade;
		private readonly IdDto cameraIdDto;

		public PtzClientRefreshPresetsCommand(IPtzFacade ptzFacade, IdDto cameraIdDto)
		{
			this.ptzFacade = ptzFacade;
			this.cameraIdDto = cameraIdDto;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "Refresh Presets, cameraId={0}", cameraIdDto.Id);
		}

        /// <summary>
        /// Whatever ListPresetsAsync returns is not used here; the command only awaits the request.
        /// </summary>
        protected override async Task ExecutePtzTaskAsync()
        {
            await ptzFacade.ListPresetsAsync(cameraIdDto, CancellationToken.None);
        }
	}
}
