/*
 * Captures a camera id plus separate pan and tilt speeds at construction. When the
 * PtzClientCommand base invokes ExecutePtzTaskAsync, it forwards them unchanged to
 * IPtzFacade.ContinuousPanAndTiltAsync, so nothing reaches the camera before that call.
 */
namespace Client.LiveView.Ptz.Private.Commands
{
    using System;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Threading;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Ptz;

    public class PtzClientContinuousPanAndTiltCommand : PtzClientCommand
    {
        private readonly IPtzFacade ptzFacade;
        private readonly IdDto cameraIdDto;
        private readonly int panSpeed;
        private readonly int tiltSpeed;

        public PtzClientContinuousPanAndTiltCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, int panSpeed, int tiltSpeed)
        {
            this.ptzFacade = ptzFacade;
            this.cameraIdDto = cameraIdDto;
            this.panSpeed = panSpeed;
            this.tiltSpeed = tiltSpeed;
        }

        /// <summary>
        /// InvariantCulture keeps both speeds formatted the same under any user locale; cameraIdDto
        /// must be non-null here because its Id is read.
        /// </summary>
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "Continuous Pan and Tilt, panSpeed={0}, tiltSpeed={1}, cameraId={2}", this.panSpeed, this.tiltSpeed, this.cameraIdDto.Id);

        /// <summary>
        /// Uses CancellationToken.None, so this command gives no way to cancel the facade call once
        /// it has started.
        /// </summary>
        protected override async Task ExecutePtzTaskAsync() => await this.ptzFacade.ContinuousPanAndTiltAsync(this.cameraIdDto, this.panSpeed, this.tiltSpeed, CancellationToken.None);
    }
}
