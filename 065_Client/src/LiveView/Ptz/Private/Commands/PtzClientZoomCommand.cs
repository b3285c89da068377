/*
 * Stores a camera id and a step count and forwards them to IPtzFacade.ZoomAsync when executed,
 * unlike the speed-based continuous zoom command.
 */
namespace Client.LiveView.Ptz.Private.Commands
{
    using System;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Threading;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Ptz;

    public class PtzClientZoomCommand : PtzClientCommand
    {
        private readonly IPtzFacade ptzFacade;
        private readonly IdDto cameraIdDto;
        /// <summary>
        /// Sent unchanged; no sign or range check is done here, so the facade receives exactly what
        /// the caller supplied.
        /// </summary>
        private readonly int steps;

        public PtzClientZoomCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, int steps)
        {
            this.ptzFacade = ptzFacade;
            this.cameraIdDto = cameraIdDto;
            this.steps = steps;
        }

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "Zoom steps={0}, cameraId={1}", this.steps, this.cameraIdDto.Id);

        protected override async Task ExecutePtzTaskAsync() => await this.ptzFacade.ZoomAsync(this.cameraIdDto, this.steps, CancellationToken.None);
    }
}
