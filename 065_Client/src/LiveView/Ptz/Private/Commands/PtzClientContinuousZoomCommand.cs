/*
 * Wraps one continuous zoom request: the constructor keeps the camera id and speed, and
 * ExecutePtzTaskAsync later passes them to IPtzFacade.ContinuousZoomAsync.
 */
namespace Client.LiveView.Ptz.Private.Commands
{
    using System;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Threading;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Ptz;

    public class PtzClientContinuousZoomCommand : PtzClientCommand
    {
        private readonly IPtzFacade ptzFacade;
        private readonly IdDto cameraIdDto;
        /// <summary>
        /// Passed to the facade as is; this class does no range check or clamping.
        /// </summary>
        private readonly int speed;

        public PtzClientContinuousZoomCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, int speed)
        {
            this.ptzFacade = ptzFacade;
            this.cameraIdDto = cameraIdDto;
            this.speed = speed;
        }

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "Continuous Zoom, speed={0}, cameraId={1}", this.speed, this.cameraIdDto.Id);

        /// <summary>
        /// No cancellation is exposed; the call runs with CancellationToken.None.
        /// </summary>
        protected override async Task ExecutePtzTaskAsync() => await this.ptzFacade.ContinuousZoomAsync(this.cameraIdDto, this.speed, CancellationToken.None);
    }
}
