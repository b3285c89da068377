/*
 * Defers a focus adjustment: the camera id and step count are saved at construction and sent to
 * IPtzFacade.FocusAsync only when the PtzClientCommand base executes the command.
 */
namespace Client.LiveView.Ptz.Private.Commands
{
    using System;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Threading;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Ptz;

    public class PtzClientFocusCommand : PtzClientCommand
    {
        private readonly IPtzFacade ptzFacade;
        private readonly IdDto cameraIdDto;
        /// <summary>
        /// Forwarded untouched, so its sign and size are whatever the caller chose; this class
        /// neither validates nor clamps it.
        /// </summary>
        private readonly int steps;

        public PtzClientFocusCommand(IPtzFacade ptzFacade, IdDto cameraIdDto, int steps)
        {
            this.ptzFacade = ptzFacade;
            this.cameraIdDto = cameraIdDto;
            this.steps = steps;
        }

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "Focus steps={0}, cameraId={1}", this.steps, this.cameraIdDto.Id);

        protected override async Task ExecutePtzTaskAsync() => await this.ptzFacade.FocusAsync(this.cameraIdDto, this.steps, CancellationToken.None);
    }
}
