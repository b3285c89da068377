/*
 * A PTZ command that zooms a camera by a step count through the PTZ facade; ToString shows the
 * steps and camera.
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
	public class PtzClientZoomCommand : PtzClientCommand
	{
		private readonly IPtzFacade ptzFacade;
		private readonly IdDto cameraIdDto;
		private readonly int steps;

		public PtzClientZoomCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, int steps)
		{
			this.ptzFacade = ptzFacade;
			this.cameraIdDto = cameraIdDto;
			this.steps = steps;
		}

		public override string ToString()
		{
			return String.Format(CultureInfo.InvariantCulture, "Zoom steps={0}, cameraId={1}", steps, cameraIdDto.Id);
		}

        /// <summary>
        /// The step count is passed unchanged and is not checked for range or sign; the call cannot
        /// be cancelled.
        /// </summary>
        protected override async Task ExecutePtzTaskAsync()
        {
            await ptzFacade.ZoomAsync(cameraIdDto, steps, CancellationToken.None);
        }
	}
}
