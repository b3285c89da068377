/*
 * Requests the preset list for one camera through IPtzFacade.ListPresetsAsync when the
 * PtzClientCommand base runs it; the command carries only the facade and the camera id.
 */
namespace Client.LiveView.Ptz.Private.Commands
{
    using System;
    using System.Globalization;
    using System.Threading.Tasks;
    using System.Threading;
    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Ptz;

    public class PtzClientRefreshPresetsCommand : PtzClientCommand
    {
        private readonly IPtzFacade ptzFacade;
        private readonly IdDto cameraIdDto;

        public PtzClientRefreshPresetsCommand(IPtzFacade ptzFacade, IdDto cameraIdDto)
        {
            this.ptzFacade = ptzFacade;
            this.cameraIdDto = cameraIdDto;
        }

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "Refresh Presets, cameraId={0}", this.cameraIdDto.Id);

        /// <summary>
        /// The await only waits for completion; whatever ListPresetsAsync yields is not stored or
        /// passed on by this command.
        /// </summary>
        protected override async Task ExecutePtzTaskAsync() => await this.ptzFacade.ListPresetsAsync(this.cameraIdDto, CancellationToken.None);
    }
}
